// The game's own interface (missing from the first commit): marks a component that fires the actions below it (see Trigger.cs).
public interface ITrigger : IActionOrTrigger
{
}
