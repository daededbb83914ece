/*
 * Lets the user drag a miniature tower with a pan gesture to reorder it among the others or carry
 * it away. When the pan begins, it enlarges the tower and raises StartMovingSkyscraper. During the
 * drag, horizontal travel of whole spacing steps near the original height asks the deserializer to
 * rearrange the towers, and reaching the upper-right quarter of the screen raises
 * MovingSkyscraper. On release it restores sorting layers, saves the new order, plays rock particles
 * if the tower is near its row, and raises StopMovingSkyscraper with whether to tween back.
 * The events are static, so every listener hears every tower.
 */
using UnityEngine;
using System.Collections;
using TouchScript;
using TouchScript.Gestures.Simple;
using TouchScript.Gestures;

public class MoveAndDeleteSkyscrapers : MonoBehaviour, IGestureDelegate {

	private const float		MinPanThresholdXAxis	= 20.0f;
	private const float		MaxPanThresholdYAxis	= 2.0f;
	
	#region Delegates and Events
	
	public delegate void MovingSkyscraperEvent(Vector3 worldPosition);
	public delegate void StartMovingSkyscraperEvent();
	/// <summary>
	/// buildingShouldTweenBack is false when the tower was dropped near its row.
	/// </summary>
	public delegate void StopMovingSkyscraperEvent(MoveAndDeleteSkyscrapers skyscraper, bool buildingShouldTweenBack, Vector3 worldPosition);
	public static event MovingSkyscraperEvent MovingSkyscraper;
	public static event StartMovingSkyscraperEvent StartMovingSkyscraper;
	public static event StopMovingSkyscraperEvent StopMovingSkyscraper;

	#endregion
	
	#region Instance Values to set
	//spacing between objects. 
	public float spacing;
	
	public int serializeIndex;
	public int gameObjectIndex;
	
	public MinatureBuildingDeserializer minatureBuildingDeserializer;
	public SimplePanGesture simplePanGesture;
	public ChangeSortingOrderOnPress changeSortingOrderOnPress;

	public CONTENT_RockKickUp rockParticles;

	public Collider2D collider2D;

	private Vector3 _originalScale;
	private Vector3 _selectedScale;
	private Vector3 _topForthOfScreen;

    public float deleteYThreshold = 5.0f;
    public Vector3 parentOriginalPosition = Vector3.zero;
    private float _scaleAmount = 1.5f;
	#endregion
	
	private void Start() {
		
		if(collider2D == null){
			collider2D = transform.GetComponentInChildren<Collider2D>();
		}
		
		// The world position at Start is the reference for drag distance: x for reordering, y for
		// dropping back into the row.
		parentOriginalPosition = transform.position;
		
		if(simplePanGesture!=null)
			simplePanGesture.Delegate = this;
		
		_originalScale = gameObject.transform.localScale;
		_selectedScale = _originalScale * _scaleAmount;
		
		// World point at 75% of the viewport in both x and y; OnPan requires the tower to pass
		// both coordinates.
		_topForthOfScreen = Camera.main.ViewportToWorldPoint(new Vector3(0.75f, 0.75f, 1));
		
	}
	
	#region IGestureDelegate interface

	bool IGestureDelegate.ShouldReceiveTouch (Gesture gesture, ITouch touch)
	{
		return true;
	}
	bool IGestureDelegate.ShouldBegin(Gesture gesture)
	{
		Vector2 diff = gesture.ScreenPosition - gesture.PreviousScreenPosition;
		bool underXThreshold = Mathf.Abs(diff.x) < MinPanThresholdXAxis;
		bool pastYThreshold = Mathf.Abs(diff.y) >= MaxPanThresholdYAxis;
		bool cancelPan = !underXThreshold || !pastYThreshold;
        cancelPan = false;
		if (cancelPan)
		{
			gesture.Cancel( false, true );
		}
		else
		{
			// The tower is enlarged only when some listener is subscribed. Its x and y scale are
			// set to 1.5 outright, not relative to the original scale.
			if (StartMovingSkyscraper != null) {
				gameObject.transform.localScale = new Vector3(_scaleAmount, _scaleAmount, 1.0f);
				StartMovingSkyscraper();
			}
		}
		return !cancelPan;
	}	
	bool IGestureDelegate.ShouldRecognizeSimultaneously(Gesture first, Gesture second)
	{
		// Refuses to run alongside another simple pan, while allowing any other gesture type at
		// the same time.
		if (second is SimplePanGesture) return false;
		return true;
	}

	#endregion
	
	private void OnPan(SimplePanGesture simplePanGesture)
	{
        // Reordering happens only when more than one tower exists and this tower is within 5 units
        // of its row height.
        if (SkyscraperBuildingIndex.gameCount > 1) {
            if (Mathf.Abs(transform.position.y - parentOriginalPosition.y) < 5.0f) {
                if (Mathf.Abs(transform.position.x - parentOriginalPosition.x) > spacing) {
                    // The cast truncates toward zero, so the slot shift counts whole spacings.
                    // Example: spacing 2 with an x offset of 4.9 gives dif 2, and an offset of
                    // -2.5 gives -1.
                    int dif = (int)((transform.position.x - parentOriginalPosition.x) / spacing);
                    minatureBuildingDeserializer.rearrangeBuildingsOnPan(gameObjectIndex, gameObjectIndex + dif);
                }
            }
        }
		
		if (transform.position.x > _topForthOfScreen.x) {
			if (transform.position.y > _topForthOfScreen.y) {
				if (MovingSkyscraper != null) {
					MovingSkyscraper(simplePanGesture.WorldTransformCenter);
				}
			}
		}
	}

    private void OnPanComplete(SimplePanGesture simplePanGesture)
	{
        bool buildingShouldTweenBack = true;
        changeSortingOrderOnPress.moveLayersBackToOriginalLayer();

		if (SkyscraperBuildingIndex.gameCount > 1) {
            // The order the drag made is committed wherever the tower is dropped: the neighbours already
            // took their new slots and indices. A drop within 5 units of the row also plays the particles
            // after 0.25 s, and listeners are told not to tween the tower back.
            minatureBuildingDeserializer.serializeNewPosition(serializeIndex, gameObjectIndex);
			if (Mathf.Abs(transform.position.y - parentOriginalPosition.y) < 5.0f) {
                buildingShouldTweenBack = false;
                StartCoroutine(playParticles(0.25f));
            }
        }

		if (StopMovingSkyscraper != null) {
            StopMovingSkyscraper(this, buildingShouldTweenBack, simplePanGesture.WorldTransformCenter);
        }
        
        // The scale is reset to 1 on every axis, not to the scale stored at Start.
        gameObject.transform.localScale = new Vector3(1, 1, 1);
	}


    private IEnumerator playParticles(float delay) {
        yield return new WaitForSeconds(delay);
        rockParticles.playParticles();
    }

    /// <summary>
    /// Gives other scripts the same particle burst after the same 0.25 s delay.
    /// </summary>
    public void playParticlesCoroutine() {
        StartCoroutine(playParticles(0.25f));
    }
}
