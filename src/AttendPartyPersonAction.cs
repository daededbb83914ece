/*
 * Cancellable four-second party animation that idles the person first and can end early through
 * Finish.
 */
using UnityEngine;

public class AttendPartyPersonAction : AbstractFixedDurationPersonAction
{
    private static float PARTY_DURATION = 4f;

    public AttendPartyPersonAction(Person person) : base(person, AttendPartyPersonAction.PARTY_DURATION)
    {
        this.isCancellable = true;
    }

    public override bool start()
    {
        _person.idlePerson(null);
        _person.animateParty();

        return true;
    }

    private bool _isFinished;

    public override bool isFinished()
    {
        // Either the Finish flag or elapsed time past the duration ends the action.
        return _isFinished || _timePassed > duration;
    }

    public void Finish()
    {
        _isFinished = true;
    }
}
