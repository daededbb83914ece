/*
 * Calls StartParty on the party when started, always succeeding, and finishes when Finish is
 * called or after 0.1 s.
 */
using DG.Tweening;
using UnityEngine;

public class StartPartyPersonAction : AbstractFixedDurationPersonAction {
	private bool _isFinished;

	private Party _party;

	public StartPartyPersonAction(Person person, Party party) : base (person, 0.1f) {
		_party = party;
		isCancellable = true;
	}

	public override bool start()
	{
		_party.StartParty (_person);
		return true;
	}

	public override bool isFinished ()
	{
		return _isFinished || _timePassed > duration;
	}

	public void Finish() {
		_isFinished = true;
	}
}
