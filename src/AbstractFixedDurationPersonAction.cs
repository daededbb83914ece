/*
 * Base for actions that end once their elapsed time passes a length fixed at construction; need
 * notifications are ignored.
 */
using UnityEngine;

public abstract class AbstractFixedDurationPersonAction : AbstractPersonAction
{
    protected float _duration;

    public AbstractFixedDurationPersonAction(Person person) : this(person, 0)
    {
        
    }

    public AbstractFixedDurationPersonAction(Person person, float duration) : base(person)
    {
        this._duration = duration;
    }

    public float duration
    {
        get { return _duration; }
    }

    public override bool isFinished()
    {
        // The comparison is strict, so even a zero duration needs one positive time step before
        // the action finishes.
        return _timePassed > duration;
    }
    
    public override void setNeedSatisfied(string needIdentifier)
    {
    }

    public override void destroy()
    {
        thresholdToCancel = null;
    }
}
