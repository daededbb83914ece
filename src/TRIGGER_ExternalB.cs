/*
 * Fires this Trigger's event whenever outside code calls the public method by name.
 */
using UnityEngine;

[AddComponentMenu("TRIGGER ⁂/ TRIGGER_ExternalB ⁂")]
public class TRIGGER_ExternalB : Trigger
{
	/// <summary>
	/// Use javascript to talk directly to this function from the browser.
	/// </summary>
	public void _TRIGGER_ExternalB ()
	{
		TriggerEvent();
	}
}
