/*
 * Lets an object be panned horizontally while a full-screen touch surface, found by tag, keeps
 * receiving the same touches. The object is its own gesture delegate. Touches are refused in
 * close-up mode, and a pan begins only on a mostly horizontal first move, which saves the current
 * local position. On pan completion the object tweens back to that position when floor removal is
 * off or a floor lies under the touch. Otherwise RemoveSelf runs, which does nothing here unless a
 * subclass overrides it.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using TouchScript.Hit;

[RequireComponent (typeof(SimplePanGesture))]
public class FriendlyToFullScreenPannableObject : MonoBehaviour, IGestureDelegate
{
	protected const float MinPanThresholdXAxis = 10f;
	protected const float MaxPanThresholdYAxis = 10f;
	[Tag]
	public string fullScreenTouchTag = "TouchControl";
	
	protected Vector3 localPosBeforePan;
	protected SimplePanGesture panGesture;
	
	public virtual void Awake()
	{
		panGesture = this.GetComponent<SimplePanGesture>();
		panGesture.Delegate = this;
		
		// If no object has the tag, or that object has no SimplePanGesture, no friendly gesture is
		// added.
		var fullscreenTouchSurface = GameObject.FindWithTag(fullScreenTouchTag);
		if (fullscreenTouchSurface != null)
		{
		var friendlyGesture = fullscreenTouchSurface.GetComponent<SimplePanGesture>();
		if (friendlyGesture != null)
		{
			panGesture.AddFriendlyGesture(friendlyGesture);
		}	
		}
		
	}

	public virtual bool ShouldReceiveTouch(Gesture gesture, TouchScript.ITouch touch)
	{
		if (!BuildingGenerator.sharedInstance.isCloseup)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	
	public virtual bool ShouldBegin (Gesture gesture)
	{
		// Only the movement since the previous screen position is tested. For example, (12, 3)
		// begins the pan, while (8, 0) or (12, 10) cancels it because the Y check is strict.
		Vector2 distances = gesture.ScreenPosition - gesture.PreviousScreenPosition;

		bool passesXAxisThreshold = Mathf.Abs (distances.x) >= MinPanThresholdXAxis;
		bool passesYAxisThreshold = Mathf.Abs(distances.y) < MaxPanThresholdYAxis;

		bool shouldAbort = !passesXAxisThreshold || !passesYAxisThreshold;
		if (shouldAbort)
		{
			gesture.Cancel(false, true);
		}
		else
		{
			// Saved only when a pan begins, so SnapBackToPosBeforePan returns the object to where
			// it was before the drag.
			localPosBeforePan = transform.localPosition;
		}
		return !shouldAbort;
	}
	
	public virtual bool ShouldRecognizeSimultaneously(Gesture first, Gesture second)
	{
		return false;
	}

	protected void OnPanComplete(SimplePanGesture gesture)
	{	
		if (!BuildingGenerator.sharedInstance.canRemoveFloors)
		{
			SnapBackToPosBeforePan ();
		}
		else
		{
			var floor = BuildingGenerator.sharedInstance.floorAtWorldPosition (gesture.WorldTransformCenter);
			if (floor)
			{
				SnapBackToPosBeforePan ();
			}
			else // Remove from scene
			{
				RemoveSelf ();
			}
		}
	}

	protected virtual void SnapBackToPosBeforePan()
	{
		transform.DOLocalMove (localPosBeforePan, 0.5f);
	}
	
	protected virtual void RemoveSelf()
	{
	}
}
