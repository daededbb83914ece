/*
 * Sends the person to a bathroom and tracks whether they are queuing outside or inside, as set by
 * StartQueuingOutsideBathroom and EnteringBathroom. Finish marks the action done.
 */
using DG.Tweening;
using UnityEngine;

public class UseToiletPersonAction : AbstractSatisfyNeedsPersonAction {

	public const string NeedId_DoneUsingToilet = "UsingToiletDone";

	private Bathroom _bathroom;
	private bool _queuingOutsideBathroom;
	private bool _insideBathroom;

	private bool _started;
	private PersonEmotion _impatience;

	public UseToiletPersonAction(Bathroom bathroom, Person person) : base (person) {
		_impatience = person.getEmotion (BuildingEnums.EmotionId.Impatience);
		_bathroom = bathroom;
		addNeed (NeedId_DoneUsingToilet);
		isCancellable = true;
	}

	public override bool start()
	{
		base.start ();
		_started = true;
		_bathroom.EnterToiletOrQueueOutside (_person, this);

		return true;
	}

	public void Finish() {
		_isFinished = true;
	}

	public override bool cancel ()
	{
		// The bathroom state is undone only when the base allows cancelling. The person leaves the
		// queue or interrupts toilet use, depending on the current state.
		if (base.cancel ()) {
			if(_started) {
				if(_queuingOutsideBathroom) {
					_bathroom.toiletQueue.remove(_person, false);
				} else if(_insideBathroom) {
					_bathroom.InterruptToiletUse (_person);
				}
			}
			return true;
		}
		return false;
	}

	public void StartQueuingOutsideBathroom() {
		_queuingOutsideBathroom = true;
		_insideBathroom = false;
	}

	public void EnteringBathroom() {
		_queuingOutsideBathroom = false;
		_insideBathroom = true;
		_impatience.resetToResting ();
	}

	public override void destroy ()
	{
		base.destroy ();
		_bathroom = null;
	}

	public override void incrementTime (float dt)
	{
		base.incrementTime (dt);
		if (_queuingOutsideBathroom) {
			// Impatience grows by a tenth of elapsed time while the person is queuing. Example: 10
			// s outside adds 1.0 before drift and clamping.
			_impatience.addEmotion (dt / 10.0f);
		}
	}
}
