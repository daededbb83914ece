/*
 * Links triggers to actions by the order of components on one object: when an enabled trigger
 * fires, the actions below it run in order, as do state behaviours of any Animator below it.
 */
using UnityEngine;

public static class TriggerExtensions
{
    public static void TriggerEvent(this ITrigger self)
    {
        var component = self as MonoBehaviour;
        // Disabled triggers fire nothing.
        if (component != null && component.enabled)
        {
            Trigger.ActivateEvent(component);
        }
    }
}

public abstract class Trigger : MonoBehaviour, IActionOrTrigger, ITrigger
{
    protected virtual void TriggerEvent()
    {
        TriggerExtensions.TriggerEvent(this);
    }

    public static void ActivateEvent(MonoBehaviour self)
    {
        // Components come back in their inspector order, and that order decides which actions
        // belong to which trigger.
        var components = self.gameObject.GetComponents<Behaviour>();

        var found = false;
        var passedTriggers = false;

        foreach (var c in components)
        {
            if (c is Animator)
            {
                // Animators above the firing trigger are skipped. Below it, every state behaviour
                // implementing IActionForAnimator gets the Animator.
                if (!found) continue;

                var states = (c as Animator).GetBehaviours<StateMachineBehaviour>();
                
                foreach (var state in states)
                {
                    if (state is IActionForAnimator)
                    {
                        passedTriggers = true;
                        (state as IActionForAnimator).OnEvent((c as Animator));
                    }
                }
            }
            else if (c is IActionOrTrigger)
            {
                if (c == self)
                {
                    found = true;
                    continue;
                }

                if (found)
                {
                    // A trigger met before any action has run is passed over, so stacked triggers
                    // share the actions below them. A trigger met after an action ends the chain.
                    if (c is IAction)
                    {
                        passedTriggers = true;
                        (c as IAction).OnEvent();
                    }
                    else if (passedTriggers && c is ITrigger)
                        break;
                }
            }
        }

    }
}
