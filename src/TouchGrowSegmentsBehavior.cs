/*
 * Grows a column of prefab segments as a handle is dragged upward. Each full segmentLength of
 * upward movement from the handle's starting local position adds one segment on top, and dragging
 * back removes segments from the top. Every listed 2D box collider is then stretched upward to
 * cover the segments, using the first collider's starting size and offset.
 */
using UnityEngine;
using System.Collections.Generic;

public class TouchGrowSegmentsBehavior : MonoBehaviour 
{
	[Header ("Segment Info")]
	public GameObject segmentPrefab;
	public float segmentLength;
	public Transform segmentParent;
	public Vector3 firstSegmentLocalPosition;

	[Header ("Box Collider that represents the hit area")]
	public BoxCollider2D[] boxColliders;

	[Header ("Handle that controls the growth")]
	public TouchMoveHandle handle;
	private Vector3 _initialHandlePosition;
	private float _initialBoxSize;
	private float _initialBoxPosition;

	private List<GameObject> _segments = new List<GameObject>();

	void Awake ()
	{
		_initialHandlePosition = handle.transform.localPosition;
		_initialBoxSize = boxColliders[0].size.y;
		_initialBoxPosition = boxColliders[0].offset.y;
	}

	void OnEnable ()
	{
		handle.HandleMoved += HandleHandleMoved;
	}

	void OnDisable ()
	{
		handle.HandleMoved -= HandleHandleMoved;
	}

	public float growthAmount
	{
		get
		{
			return _segments.Count * segmentLength;
		}
	}

	public void HandleHandleMoved (TouchMoveHandle handle)
	{
		Vector3 moveVector = handle.transform.localPosition - _initialHandlePosition;

		// Example: segmentLength 2 and a 5.3 upward move give 2 segments; any downward move gives
		// 0.
		int totalLengthTarget = Mathf.Max (0, Mathf.FloorToInt (moveVector.y / segmentLength));
		
		int toAdd = totalLengthTarget - _segments.Count;
		// At most one of these is positive, so only one loop below runs.
		int toRemove = _segments.Count - totalLengthTarget;

		for (int i = 0; i < toAdd; i++) {
			// Count rises on each pass, so new segments stack one length above the last.
			Vector3 position = transform.position + firstSegmentLocalPosition + Vector3.up * (_segments.Count * segmentLength);
			GameObject seg = Instantiate<GameObject>(segmentPrefab, position, Quaternion.identity);
			seg.transform.SetParent (segmentParent);
			_segments.Add (seg);
		}

		for (int i = 0; i < toRemove && _segments.Count > 0; i++) {
			int lastIndex = _segments.Count - 1;
			GameObject toDelete = _segments[lastIndex];
			_segments.RemoveAt (lastIndex);
			Destroy (toDelete);
		}

		// move box collider

		float lengthToMove = totalLengthTarget * segmentLength;
		
		for (int i = 0; i < boxColliders.Length; i++) {
			Vector2 offsetV = boxColliders [i].offset;
			Vector2 sizeV = boxColliders [i].size;
			
			// The offset moves by half the added length so the bottom edge stays put: starting
			// size 1 at offset 0.5, two segments of length 2 give size 5 at offset 2.5.
			offsetV.y = _initialBoxPosition + lengthToMove / 2f;
			sizeV.y = _initialBoxSize + lengthToMove;
			
			boxColliders [i].offset = offsetV;
			boxColliders [i].size = sizeV;
		}
	}

	void OnDrawGizmos ()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawSphere (transform.position + firstSegmentLocalPosition, 0.2f);
	}
}
