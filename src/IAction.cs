/// <summary>
/// An IActionOrTrigger that carries out its action when OnEvent is called.
/// </summary>
public interface IAction : IActionOrTrigger
{
	void OnEvent();
}
