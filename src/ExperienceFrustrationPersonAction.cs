/*
 * Non-cancellable action that idles the person and plays the frustration animation for its length,
 * ending early if Finish is called.
 */
using UnityEngine;

public class ExperienceFrustrationPersonAction : AbstractFixedDurationPersonAction
{
    public ExperienceFrustrationPersonAction(Person person)
        : base(person, person.getFrustrationAnimationLength())
    {
        this.isCancellable = false;
    }

    public override bool start()
    {
        _person.idlePerson(null);
        _person.animateFrustration();

        return true;
    }

    private bool _isFinished;

    public override bool isFinished()
    {
        // Either the Finish flag or elapsed time past the animation length ends the action.
        return _isFinished || _timePassed > duration;
    }

    public void Finish()
    {
        _isFinished = true;
    }
}
