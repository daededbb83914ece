using UnityEngine;

public class DelayEmptyPersonAction : AbstractFixedDurationPersonAction {

    public DelayEmptyPersonAction(Person person, float duration) : base(person, duration)
    { }

    /// <summary>
    /// Start the action, presumably requesting that the person execute it.
    /// </summary>
    /// <returns><c>true</c> if the person agreed to do the task, <c>false</c> otherwise</returns>
    public override bool start()
    {

        return true;
    }
}
