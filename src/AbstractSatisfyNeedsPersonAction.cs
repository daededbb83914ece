/*
 * Action that finishes once every need registered through addNeed has been reported satisfied;
 * start only succeeds.
 */
using System.Collections.Generic;

public abstract class AbstractSatisfyNeedsPersonAction : AbstractUndeterminedDurationPersonAction
{
    protected Dictionary<string, bool> _needs = new Dictionary<string, bool>();

    public AbstractSatisfyNeedsPersonAction(Person person) : base(person)
    {
    }

    public override void setNeedSatisfied(string needIdentifier)
    {
        // Unknown identifiers are ignored, unlike the undetermined-duration base, which finishes
        // on any need.
        if (_needs.ContainsKey(needIdentifier))
        {
            _needs[needIdentifier] = true;
        }
    }

    public override bool start()
    {
        return true;
    }

    public override bool isFinished()
    {
        // Once finished, the result is latched. With no registered needs, nothing is unsatisfied,
        // so the first check finishes the action.
        if (!_isFinished)
        {
            bool allNeedsSatisfied = true;
            foreach (KeyValuePair<string, bool> need in _needs)
            {
                if (!need.Value)
                {
                    allNeedsSatisfied = false;
                    break;
                }
            }

            _isFinished = allNeedsSatisfied;
        }

        return _isFinished;
    }

    protected void addNeed(string needIdentifier)
    {
        // Dictionary.Add throws on a duplicate identifier.
        _needs.Add(needIdentifier, false);
    }
}
