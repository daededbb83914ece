/*
 * Cancellable action that idles the person for the given number of seconds; its overrides only
 * defer to the fixed-duration base.
 */
using UnityEngine;

public class IdlePersonAction : AbstractFixedDurationPersonAction
{
    public IdlePersonAction(Person person, float duration) : base(person, duration)
    {
        this.isCancellable = true;
    }

    public override bool start()
    {
        _person.idlePerson(null);
        return true;
    }

    public override bool cancel()
    {
        return base.cancel();
    }

    public override bool isFinished()
    {
        return base.isFinished();
    }
}
