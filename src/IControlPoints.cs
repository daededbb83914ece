/// <summary>
/// Exposes an object's SCR_ControlPoint array through a read-only property.
/// </summary>
public interface IControlPoints {
	SCR_ControlPoint[] ControlPoints { get; }

}
