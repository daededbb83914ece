/*
 * Manages a rotating set of building tops. Awake instantiates each prefab as an inactive child,
 * and the current one is shown when the floors finish generating. Dragging the shown top far
 * enough flings it away and scales in the next top, while a short drag tweens it back.
 * BuildingTopChanged reports the new top and whether a user caused the change. The static Instance
 * points at the last component to run Awake.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using DG.Tweening;

public class SpawnBuildingTopOnPan : MonoBehaviour, IAudioVariable
{
    public static SpawnBuildingTopOnPan         Instance;

    [Header("Dependencies")]
    public NavigationController                 navigationController;

    [Header("List of Tops")]
    public GameObject[]                         buildingTops;
    AudioVariableInfo                           _newBuildingTop;
    int                                         _topIndex;
    public int                                  topIndex
    {
        get
        {
            return _topIndex;
        }

        set
        {
            _topIndex = value;
        }
    }

    public void registerAudioVariables(AudioVariableMasterList master)
    {
        // The field is passed by reference for the master list to assign. switchOutCurrent checks
        // it for null before pulsing.
        master.registerAudioVariable("New Building Top", ref _newBuildingTop);
    }

    [Header("Options")]
    public float                                maxFactorOfCameraSizeBeforeSnap = 0.8f;
    public float                                velocityMultiplier = 8;
    public bool                                 startOnRandomTop = true;

    [Header("Animation")]
    public float                                animationResetDuration = 0.35f;
    public float                                animationInDuration = 0.8f;
    public float                                animationOutDuration = 1.2f;
    public delegate                             void BuildingTopChangedEvent(GameObject currentTop, bool byUser);
    public event                                BuildingTopChangedEvent BuildingTopChanged;

    List<GameObject>                            _topsToAdd = new List<GameObject>();
    public GameObject                           currentTop
    {
        get 
        {
            // Valid only after Awake has filled the list, and only when at least one top prefab is
            // set.
            return _topsToAdd[_topIndex];
        }
    }

    void OnEnable()
    {
        this.navigationController.BuildingFloorsFinishedGenerating += NavigationController_BuildingFloorsFinishedGenerating;
    }

    void OnDisable()
    {
        this.navigationController.BuildingFloorsFinishedGenerating -= NavigationController_BuildingFloorsFinishedGenerating;
    }

    void NavigationController_BuildingFloorsFinishedGenerating(NavigationController navigationController)
    {
        this._topsToAdd[_topIndex].SetActive(true);
        if (BuildingTopChanged != null)
        {
            // Raised with byUser false because this is the initial reveal, not a swipe.
            BuildingTopChanged(this._topsToAdd[_topIndex], false);
        }
    }

    void Awake()
    {
        Instance = this;

        Vector2 position = (Vector2) transform.position;

        for (int i = 0; i < buildingTops.Length; i++)
        {
            GameObject temp = Instantiate<GameObject>(buildingTops[i]);
            temp.transform.parent = this.transform;
            temp.transform.localPosition = Vector3.zero;

            temp.SetActive(false);

            // Each top prefab needs a TouchTransformBehavior, whose drag-end event drives the snap
            // back or the switch.
            TouchTransformBehavior touch = temp.GetComponent<TouchTransformBehavior>();
            touch.TransformMoveTouchEnded += Touch_TransformMoveTouchEnded;

            _topsToAdd.Add(temp);
        }

        if (startOnRandomTop)
        {
            // Integer Random.Range excludes its upper bound, so the index is always a valid list
            // position.
            this._topIndex = Random.Range(0, this._topsToAdd.Count);
        }
    }

    void Touch_TransformMoveTouchEnded(TouchTransformBehavior behavior)
    {
        behavior.cancelMomentum(true);

        float lengthBeforeSnap = maxFactorOfCameraSizeBeforeSnap * 
            Camera.main.orthographicSize; 

        // Combines the current offset from rest with the pending drag delta, both squared.
        float movedAmountSquared = behavior.controllingTransform.localPosition.sqrMagnitude;
        movedAmountSquared += behavior.deltaToGo.sqrMagnitude ;

        // distance from the start position is less than the max factor...
        // then it should revert
        if (movedAmountSquared < lengthBeforeSnap)
        {
            // Under the threshold the top eases back to its local origin over
            // animationResetDuration.
            behavior.controllingTransform.DOLocalMove(Vector3.zero, animationResetDuration).
                SetEase(Ease.OutSine);
        }
        else
        {
            // The leftover drag delta, scaled by velocityMultiplier, sets the fling direction and
            // distance.
            this.switchOutCurrent(behavior.deltaToGo * velocityMultiplier);
        }

        // Cleared in both branches so the next drag starts with no delta.
        behavior.deltaToGo = Vector3.zero;
    }

    public void switchOutCurrent(Vector2 velocity, float spawnDelay = 0,  bool byUser = true)
    {
        GameObject currentTop = _topsToAdd[_topIndex];

        TouchTransformBehavior behavior = currentTop.GetComponent<TouchTransformBehavior>();

        // The three blendable moves stack into one path: a horizontal and vertical fling plus a
        // gravity drift of gravity times half the duration.
        behavior.controllingTransform.DOBlendableMoveBy(Vector3.right * velocity.x, 
            animationOutDuration);

        behavior.controllingTransform.DOBlendableMoveBy(Vector3.up * velocity.y,
            animationOutDuration);

        behavior.controllingTransform.DOBlendableMoveBy(Physics2D.gravity * 
            animationOutDuration * 0.5f, animationOutDuration);

        // Disabled so the departing top ignores touches until its exit completes. At that point it
        // is reset to the origin, hidden and re-enabled.
        behavior.enabled = false;

        behavior.controllingTransform.DOScale(Vector3.one * 0.05f, 
            animationOutDuration).
            OnComplete(delegate {
                behavior.controllingTransform.localPosition = Vector3.zero;
                behavior.gameObject.SetActive(false);

                behavior.enabled = true;
            });

        // Wraps to the first top: with 3 tops, index 2 advances to 0.
        this._topIndex = (_topIndex + 1) % _topsToAdd.Count;
        GameObject newTop = _topsToAdd[_topIndex];
        newTop.SetActive(true);

        if (_newBuildingTop != null)
        {
            _newBuildingTop.pulseValue(1);
        }

        newTop.transform.localScale = Vector3.one * 0.05f;

        newTop.transform.DOScale(Vector3.one, animationInDuration)
            .SetDelay(spawnDelay).SetEase(Ease.OutBounce).OnComplete(delegate {
                // The event fires only after the scale-in has finished, and the scale-in starts
                // after spawnDelay.
                if (BuildingTopChanged != null)
                {
                    BuildingTopChanged(newTop, byUser);
                }
            });
    }
}
