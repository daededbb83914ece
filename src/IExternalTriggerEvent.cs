/// <summary>
/// Lets outside code fire this object's trigger through one parameterless call.
/// </summary>
public interface IExternalTriggerEvent 
{
	void ExternalTriggerEvent();
}
