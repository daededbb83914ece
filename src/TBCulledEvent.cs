/*
 * In each physics step, fires culledEvent once when none of the listed renderers is visible to any
 * camera. It stays latched until resetCulledActions invokes resetEvent and clears the flag, which
 * TBCulledEventResetManager does for bodies that come back into view.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class TBCulledEvent : MonoBehaviour
{
	[Header ("The Renderers we'll check to see if they were culled")]
	public List<Renderer> renderersConsidered;

	[Header ("Events")]
	public UnityEvent culledEvent;
	public UnityEvent resetEvent;

	private bool _triggered;

	void FixedUpdate ()
	{
		cullLogic();
	}

	protected virtual void cullLogic ()
	{
		bool visible = false;
		// An empty list leaves visible false, so the event fires on the first step.
		for (int i = 0; i < renderersConsidered.Count; i++)
		{
			visible = renderersConsidered[i].isVisible;
			if (visible)
				break;
		}

		if (!visible && !_triggered)
			culled();
	}

	protected virtual void culled ()
	{
		if (culledEvent != null)
			culledEvent.Invoke();
		_triggered = true;
	}

	public void resetCulledActions ()
	{
		if (resetEvent != null)
			resetEvent.Invoke();
		_triggered = false;
	}
}
