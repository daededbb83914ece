/*
 * Action with no time limit that finishes the first time any need is reported satisfied, or when a
 * subclass sets _isFinished.
 */
using UnityEngine;

public abstract class AbstractUndeterminedDurationPersonAction : AbstractPersonAction
{
    protected bool _isFinished;

    public AbstractUndeterminedDurationPersonAction(Person person) : base(person)
    {
    }
    
    public override void setNeedSatisfied(string needIdentifier)
    {
        _isFinished = true;
    }

    public override bool isFinished()
    {
        return _isFinished;
    }
}
