/*
 * Hands the person to the bathroom to wash hands; Finish marks the action done. It is marked
 * dependentOnPreviousAction, so the manifest keeps it with the action before it and removes it
 * along with that action.
 */
using DG.Tweening;
using UnityEngine;

public class WashHandsPersonAction : AbstractUndeterminedDurationPersonAction {

	private Bathroom _bathroom;

	private bool _started;

	public WashHandsPersonAction(Bathroom bathroom, Person person) : base(person) {
		_bathroom = bathroom;
		dependentOnPreviousAction = true;
		isCancellable = true;
	}

	public override bool start()
	{
		_started = true;

		_bathroom.WashHands (_person, this);
		return true;
	}

	public override bool cancel ()
	{
		if (base.cancel ()) {
			if(_started) {
				_bathroom.InterruptWashingHands (_person);
			}
			return true;
		}
		return false;
	}

	public void Finish() {
		_isFinished = true;
	}

	public override void destroy ()
	{
		base.destroy ();

		_bathroom = null;
	}
}
