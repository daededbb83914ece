/*
 * Spawns draggable handles for a Slice3Line's end points, writes moved handle positions back to
 * the line, then recalculates it. Handles are made once, on the first enable that needs them, and
 * are parented under handlesContainer. The line's useWorldCoords decides whether world or local
 * positions are copied in both directions.
 */
using UnityEngine;
using TouchScript.Gestures;
using DG.Tweening;

[RequireComponent(typeof(Slice3Line))]
public class Slice3LineHandles : MonoBehaviour
{
	public TouchMoveHandle handlePrefab;
	public bool handleForPointA = true;
	public bool handleForPointB = true;

	public Transform handlesContainer;

	private Slice3Line _line;
	private TouchMoveHandle _handleA;
	private TouchMoveHandle _handleB;

	void OnEnable ()
	{
		_line = GetComponent<Slice3Line>();

		if(handleForPointA && _handleA == null)
		{
			_handleA = Instantiate(handlePrefab);
			_handleA.HandleMoved += HandleHandleMoved;
			// Identifier 0 routes moves to pointA, and any other value, here 1, goes to pointB.
			_handleA.identifier = 0;
			_handleA.transform.parent = handlesContainer;
			// Reparenting keeps world scale, so setting unit local scale afterwards makes the
			// handle match the container's scale.
			_handleA.transform.localScale = Vector3.one;

			if(_line.useWorldCoords)
			{
				_handleA.transform.position = _line.pointA;
			}
			else
			{
				_handleA.transform.localPosition = _line.pointA;
			}
		}

		if(handleForPointB && _handleB == null)
		{
			_handleB = Instantiate(handlePrefab);
			_handleB.HandleMoved += HandleHandleMoved;
			_handleB.identifier = 1;
			_handleB.transform.parent = handlesContainer;
			_handleB.transform.localScale = Vector3.one;

			if(_line.useWorldCoords)
			{
				_handleB.transform.position = _line.pointB;
			}
			else
			{
				_handleB.transform.localPosition = _line.pointB;
			}
		}
	}

	void HandleHandleMoved(TouchMoveHandle handle)
	{
		if(_line.useWorldCoords)
		{
			if(handle.identifier == 0)
			{
				_line.pointA = handle.transform.position;
			}
			else
			{
				_line.pointB = handle.transform.position;
			}
		}
		else
		{
			if(handle.identifier == 0)
			{
				_line.pointA = handle.transform.localPosition;
			}
			else
			{
				_line.pointB = handle.transform.localPosition;
			}
		}

		_line.calculate();
	}

	void OnDisable ()
	{

	}
}
