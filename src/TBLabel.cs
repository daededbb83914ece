/*
 * Binds a draggable text label to one anchor of a label definition, with a dot at the anchor's
 * source and a line out to the text. Dragging makes the item's body kinematic and hides the line,
 * and a half-size dot previews the nearest acceptable anchor. On release the label either conforms
 * to that anchor or drops into free physics. Taps switch between those two states. While attached
 * to an anchor that has a relativeTo transform, Update watches that transform and pulls the label
 * and line along with it.
 */
using System;
using UnityEngine;
using TouchScript.Gestures;
using DG.Tweening;

public class TBLabel : MonoBehaviour {
	public delegate void TBLabelAttachedEvent(TBLabel label, bool animated);
	public delegate void TBLabelEvent(TBLabel label);
	/// <summary>
	/// The bool is the item's isKinematic value read before the drag forces it true, so listeners
	/// can tell whether the label was attached or free when the drag began.
	/// </summary>
	public delegate void TBLabelMoveStartedEvent(TBLabel label, bool wasAttached);

	[Header("Components")]
	public TBLabelItem labelItem;
	public TBLabelLine labelLine;
	public TBLabelDot  labelDot;

	[Header("Touch Behavior")]
	public TouchTransformBehavior touchBehavior;
	public TapGesture doubleTapGesture;
	public TapGesture singleTapGesture;

	[Header("Other")]
	public GameObject dotAndLineContainer;

	[Header("Scaling Logic")]
	public InverseScaleByCamera[] inverseScalers;

	public event TBLabelEvent        LabelMoved;
	public event TBLabelEvent        LabelMoveEnded;
	public event TBLabelEvent        LabelDetached;
	public event TBLabelEvent        LabelTappedOff;
	public event TBLabelMoveStartedEvent LabelMoveStarted;
	public event TBLabelAttachedEvent    LabelAttached;

	public TBLabelManager.LabelAndDefinitions owningList { get;set; }						// manager
	public TBLabelDefinition currentDefinition { get;set; }									// the definition this label is bound to
	public int               currentAnchorIndex { get;set; }								// currentDefinition.anchors[currentAnchorIndex]
	/// <summary>
	/// True only while conformed to an anchor whose relativeTo is set; drag start clears it so
	/// Update stops tracking.
	/// </summary>
	public bool              needsUpdate { get; private set; }

	/// <summary>
	/// Last seen position, scale and rotation of the relative transform; Update compares against
	/// these so it only moves the label on frames when that transform changed.
	/// </summary>
	Vector2   _lastRelativePos;
	Vector2   _lastRelativeScale;
	Quaternion _lastRelativeRotation;
	Transform _cachedRelativeTransform;
	/// <summary>
	/// Set after a frame with motion so the first still frame issues one settling tween.
	/// </summary>
	bool      _finalUpdate;

	//
	// Unity
	//
	void Awake() {
		// Gives the item its back-reference before OnEnable subscribes to any touch events.
		labelItem.label = this;
	}

	void OnEnable() {
		touchBehavior.TransformMoveStarted += TouchBehavior_TransformMoveStarted;
		touchBehavior.TransformMoved       += TouchBehavior_TransformMoved;
		touchBehavior.TransformMoveEnded   += TouchBehavior_TransformMoveEnded;
		doubleTapGesture.Tapped            += Label_doubleTapGesture_Tapped;
		singleTapGesture.Tapped            += Label_singleTapGesture_Tapped;
	}

	void OnDisable() {
		touchBehavior.TransformMoveStarted -= TouchBehavior_TransformMoveStarted;
		touchBehavior.TransformMoved       -= TouchBehavior_TransformMoved;
		touchBehavior.TransformMoveEnded   -= TouchBehavior_TransformMoveEnded;
		doubleTapGesture.Tapped            -= Label_doubleTapGesture_Tapped;
		singleTapGesture.Tapped            -= Label_singleTapGesture_Tapped;
	}

	void TouchBehavior_TransformMoveStarted(TouchTransformBehavior behavior) {
		if (LabelMoveStarted != null) LabelMoveStarted(this, labelItem.body.isKinematic);

		// Hiding the line and clearing needsUpdate stops Update from pulling the label back to its
		// old anchor mid-drag; kinematic keeps physics from moving it.
		labelItem.body.isKinematic = true;
		labelLine.mode = TBLabelLine.Mode.Invisible;
		needsUpdate = false;
	}

	void TouchBehavior_TransformMoved(TouchTransformBehavior behavior) {
		if (LabelMoved != null) LabelMoved(this);

		Vector2 pos = labelItem.transform.position;

		int index;
		// A negative index means no acceptable anchor is near, so the preview dot is hidden.
		TBLabelDefinition def = owningList.closestAcceptableDefinition(pos, out index);
		if (index >= 0) {
			TBLabelDefinition.LabelAnchors anchor = def.anchors[index];
			labelDot.transform.position = anchor.sourceWorldAnchor;
			labelDot.mode = TBLabelDot.Mode.HalfSize;
		} else {
			labelDot.mode = TBLabelDot.Mode.Invisible;
		}
	}
	
	void TouchBehavior_TransformMoveEnded(TouchTransformBehavior behavior) {
		if (LabelMoveEnded != null) LabelMoveEnded(this);

		// conform
		Vector2 pos = labelItem.transform.position;

		int index;
		// Same search as in the move handler, so the anchor last previewed is the one adopted;
		// definition and index must be set first because conforming reads them.
		TBLabelDefinition def = owningList.closestAcceptableDefinition(pos, out index);
		if (index >= 0) {

			currentDefinition = def;
			currentAnchorIndex = index;
			conformToCurrentDefinition(true);
		}

		// drop
		else {
			// With no acceptable anchor the label becomes a free-floating physics body.
			drop();
		}
	}

	void Label_doubleTapGesture_Tapped(object sender, EventArgs e) {
		// The double tap is only enabled while dropped; it reattaches to the definition and anchor
		// index that drop left in place.
		if (isFreeFloating()) {
			conformToCurrentDefinition(true);
		}
	}

	void Label_singleTapGesture_Tapped (object sender, EventArgs e) {
		if (!isFreeFloating()) {
			drop();

			if (LabelTappedOff != null) LabelTappedOff (this);
		}
	}

	/// <summary>
	/// Free-floating is defined purely by the rigidbody: non-kinematic means physics owns the
	/// label.
	/// </summary>
	public bool isFreeFloating() {
		return !labelItem.body.isKinematic;
	}

	/// <summary>
	/// Returns false and changes nothing when there is no definition or it has no anchors;
	/// otherwise currentAnchorIndex must be a valid index into anchors.
	/// </summary>
	public bool conformToCurrentDefinition(bool animateLabelItem = false) {
		if (currentDefinition == null || currentDefinition.anchors.Count == 0) 
			return false;

		TBLabelDefinition.LabelAnchors anchors = currentDefinition.anchors[currentAnchorIndex];

		Vector2 source = anchors.sourceWorldAnchor;
		// The cached transform lets Update poll it each frame without re-reading the definition.
		needsUpdate = (anchors.relativeTo != null);
		_cachedRelativeTransform = anchors.relativeTo;

		// conform dot and line
		labelDot.transform.position = source;
		labelDot.mode = TBLabelDot.Mode.FullSize;
		labelLine.setLine(source, anchors.delta, animateLabelItem);
		labelLine.mode = TBLabelLine.Mode.Extended;

		dotAndLineContainer.SetActive(!anchors.hideDotAndLine);

		// match anchors
		switch (anchors.textAnchor) {
			case TextAnchor.LowerLeft:   labelItem.textMesh.Pivot = SysFontText.PivotAlignment.LowerLeft;
				break;
			case TextAnchor.LowerCenter: labelItem.textMesh.Pivot = SysFontText.PivotAlignment.LowerCenter;
				break;
			case TextAnchor.LowerRight:  labelItem.textMesh.Pivot = SysFontText.PivotAlignment.LowerRight;
				break;
			case TextAnchor.MiddleLeft:  labelItem.textMesh.Pivot = SysFontText.PivotAlignment.MiddleLeft;
				break;
			case TextAnchor.MiddleCenter: labelItem.textMesh.Pivot = SysFontText.PivotAlignment.MiddleCenter;
				break;
			case TextAnchor.MiddleRight: labelItem.textMesh.Pivot = SysFontText.PivotAlignment.MiddleRight;
				break;
			case TextAnchor.UpperLeft: labelItem.textMesh.Pivot = SysFontText.PivotAlignment.UpperLeft;
				break;
			case TextAnchor.UpperCenter: labelItem.textMesh.Pivot = SysFontText.PivotAlignment.UpperCenter;
				break;
			case TextAnchor.UpperRight: labelItem.textMesh.Pivot = SysFontText.PivotAlignment.UpperRight;
				break;
		}

		// Attached labels are kinematic triggers, the reverse of what drop sets.
		labelItem.body.isKinematic = true;
		labelItem.boxCollider.isTrigger = true;

		var r = labelItem.textMesh.GetComponent<Renderer>();
		r.sortingLayerName = "Labels";
		r.sortingOrder = 50;
		// The resize waits two end-of-frame points in the item, so it measures the text after the
		// pivot change above.
		labelItem.conformColliderToText();

		if (animateLabelItem) {
			// Kills a running move tween without completing it, so only the new 0.5 s move drives
			// the item.
			labelItem.transform.DOKill(false);
			labelItem.transform.DOMove(anchors.textWorldAnchor, 0.5f).OnComplete(delegate { });
		} else {
			labelItem.transform.position = anchors.textWorldAnchor;
		}

		if (LabelAttached != null) LabelAttached (this, animateLabelItem);

		// Attached labels answer a single tap (drop), free ones a double tap (reattach).
		singleTapGesture.enabled = true;
		doubleTapGesture.enabled = false;
		return true;
	}

	/// <summary>
	/// Each call closes a fraction of the gap: dt 0.016 with labelSpeed 9 gives 0.144, so 14.4% per
	/// frame. Speeds below 1 count as 1, and the fraction is capped at 1 so it never overshoots;
	/// the default dt of 1 jumps straight there.
	/// </summary>
	public void updateConnectedLabel(float dt=1.0f, bool tweenInstead=false) {
		if (currentDefinition == null || !labelItem.body.isKinematic || currentDefinition.anchors.Count == 0) 
			return;

		TBLabelDefinition.LabelAnchors anchors = currentDefinition.anchors[currentAnchorIndex];

		Vector2 source = anchors.sourceWorldAnchor;

		if (tweenInstead) {
			labelItem.transform.DOKill(false);
			labelItem.transform.DOMove(anchors.textWorldAnchor, 0.3f);
		} else {
			float percent = Mathf.Min(1.0f, dt * Mathf.Max(1.0f, anchors.labelSpeed));
			Vector2 distance = (anchors.textWorldAnchor - (Vector2)labelItem.transform.position) * percent;
			labelItem.transform.position += (Vector3)distance;
		}
	}

	public void updateConnectedLine() {
		if (currentDefinition == null || !labelItem.body.isKinematic || currentDefinition.anchors.Count == 0) 
			return;
		
		TBLabelDefinition.LabelAnchors anchors = currentDefinition.anchors[currentAnchorIndex];

		Vector2 source = anchors.sourceWorldAnchor;

		labelDot.transform.position = source;

		// Passing the line's current animating state keeps an extend animation that is in progress
		// running.
		bool animate = labelLine.isAnimating();
		labelLine.setLine(source, anchors.delta, animate);
		if (animate) {

			labelLine.mode = labelLine.mode;
		}
	}

	/// <summary>
	/// The definition and anchor index are kept, which is what lets a double tap reattach later.
	/// </summary>
	public void drop() {
		labelDot.mode = TBLabelDot.Mode.Invisible;
		labelLine.mode = TBLabelLine.Mode.Invisible;
		labelItem.body.isKinematic = false;
		labelItem.boxCollider.isTrigger = false;

		if (LabelDetached != null) LabelDetached (this);

		singleTapGesture.enabled = false;
		doubleTapGesture.enabled = true;
	}

	void Update() {
		if (needsUpdate) {
			Vector2 pos = _cachedRelativeTransform.position;
			Vector2 scale = _cachedRelativeTransform.lossyScale;

			// Exact float comparison, so any change at all triggers a catch-up step.
			if (pos.x != _lastRelativePos.x || pos.y != _lastRelativePos.y || 
				scale.x != _lastRelativeScale.x || scale.y != _lastRelativeScale.y || 
				_lastRelativeRotation != _cachedRelativeTransform.rotation) {

				_lastRelativePos = pos;
				_lastRelativeScale = scale;
				_lastRelativeRotation = _cachedRelativeTransform.rotation;
				updateConnectedLabel(Time.deltaTime, false);
				updateConnectedLine();

				_finalUpdate = true;
			} else if (_finalUpdate) {
				// Once the transform is still, a single 0.3 s tween closes the gap the fractional
				// steps leave.
				updateConnectedLabel(0.0f, true);
				_finalUpdate = false;
			}
		}
	}
}
