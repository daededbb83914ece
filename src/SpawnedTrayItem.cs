/*
 * Makes a dragged item that listens to its TouchTransformBehavior's move events and acts when the
 * drag ends. On release it can spawn PrefabToSpawn parented to the floor under the release point,
 * and then it destroys itself. Handlers are added in OnEnable and removed in OnDisable, using the
 * component fetched in Awake. The virtual hooks let subclasses change move, spawn and destroy
 * behaviour.
 */
using UnityEngine;
using DG.Tweening;
using TouchScript;
using TouchScript.Behaviors;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using TouchScript.Utils;
using TouchScript.Utils.Attributes;

/// <summary>
/// Guarantees that GetComponent in Awake finds the behaviour that OnEnable subscribes to.
/// </summary>
[RequireComponent(typeof(TouchTransformBehavior))]
public class SpawnedTrayItem : MonoBehaviour {
    [Header("Will spawn prefab on a floor?")]
    public bool WillSpawnPrefabOnRelease;
    [HideUnless("WillSpawnPrefabOnRelease", false)]
    public GameObject PrefabToSpawn;
    [HideUnless("WillSpawnPrefabOnRelease", false)]
    [Header("Offset if any with Floor. Floor pivot is at its bottom")]
    public float LocalOffsetYWithFloorBottom;
    [HideUnless("WillSpawnPrefabOnRelease", false)]
    public bool snapToFloorOnDrop = true;

    protected TouchTransformBehavior _touchTransformer;

     const float raycastRadius = .1f;
     

    /// <summary>
    /// Set in OnDestroy; the destroy helpers check it before calling Destroy.
    /// </summary>
    private bool _destroyed = false;

    // Use this for initialization
    protected virtual void Start () {

    }
	
	protected virtual void Awake() {
        _touchTransformer = GetComponent<TouchTransformBehavior>();

    }

    public virtual void OnEnable() {
        _touchTransformer.TransformMoveStarted += TouchTransformer_TransformMoveStarted;
        _touchTransformer.TransformMoved += TouchTransformer_TransformMoved;
        _touchTransformer.TransformMoveEnded += TouchTransformer_TransformMoveEnded;
    }

    public virtual void OnDisable() {
        _touchTransformer.TransformMoveStarted -= TouchTransformer_TransformMoveStarted;
        _touchTransformer.TransformMoved -= TouchTransformer_TransformMoved;
        _touchTransformer.TransformMoveEnded -= TouchTransformer_TransformMoveEnded;
    }

    protected virtual void TouchTransformer_TransformMoveStarted(TouchTransformBehavior behavior) {
        
    } 

    protected virtual void TouchTransformer_TransformMoved(TouchTransformBehavior behavior) {
       
    }

    protected virtual void TouchTransformer_TransformMoveEnded(TouchTransformBehavior behavior) {
        ActionOnRelease();
    }

    /// <summary>
    /// The item is destroyed even when no floor was found and nothing was spawned.
    /// </summary>
    public virtual void ActionOnRelease() {
        if (WillSpawnPrefabOnRelease) {
            SpawnPrefabOnFloor(transform.position);
        }
        FadeThenDestroy();
    }

    protected virtual void SpawnPrefabOnFloor(Vector3 releasedPosition) {
        // Returns null when no floor lies under the point, and then nothing is spawned.
        SingleFloor floor = BuildingGenerator.sharedInstance.floorAtWorldPosition(releasedPosition, .005f, null);

        if (floor != null) {

            Vector3 position; 
            // Snapping keeps the release x, converts a point at world y 0 to floor space and then
            // sets local y to the offset above the floor's bottom pivot. Without snapping the
            // release x and y are kept; z always matches the floor.
            if (snapToFloorOnDrop) {
                Vector3 worldSpawnPosition = new Vector3(releasedPosition.x, 0, floor.transform.position.z);
                position = floor.transform.InverseTransformPoint(worldSpawnPosition);
                position.y = LocalOffsetYWithFloorBottom;
            } else {
                Vector3 worldSpawnPosition = new Vector3(releasedPosition.x, releasedPosition.y, floor.transform.position.z);
                position = floor.transform.InverseTransformPoint(worldSpawnPosition);
            }

            // Parented before the local position is set, so position is read in the floor's space.
            GameObject obj = (GameObject)Instantiate(PrefabToSpawn, Vector3.zero, Quaternion.identity);
            obj.transform.parent = floor.transform;
            obj.transform.localPosition = position;

            FloorOccupant occupant = obj.GetComponent<FloorOccupant>();
            if (occupant != null) {
                occupant.FloorIndex = floor.indexOfFloor;
            }
        }
    }
    
    protected virtual void actionsToCallOnSpawnCompletion() { }

    /// <summary>
    /// Destroys at once, unless already destroyed; overrides may animate first.
    /// </summary>
    protected virtual void FadeThenDestroy() {
        if (!_destroyed) {
            Destroy(gameObject);
        }
    }

    protected virtual void ShrinkThenDestroy(float duration = 1f) {
        // OnKill covers tweens killed before completing, and DestroyIfNotNull skips objects
        // already marked destroyed.
        gameObject.transform.DOScale(0f, duration).OnComplete(() => Destroy(gameObject)).OnKill(() => DestroyIfNotNull());
    }

    void DestroyIfNotNull() {
        if (!_destroyed) {
            Destroy(gameObject);
        }
    }

    void OnDestroy() {
        _destroyed = true;
    }
}
