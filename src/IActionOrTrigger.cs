// The game's own interface (missing from the first commit): marks the components Trigger.ActivateEvent walks through.
public interface IActionOrTrigger
{
}
