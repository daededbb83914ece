/*
 * When the action fires, logs EventName to Amplitude, adding one property named ParameterName with
 * value Parameter unless ParameterName is empty.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("ACTION ⁂/ ACTION_AnalyticsEvent ⁂")]
public class ACTION_AnalyticsEvent : ActionEvent
{
	public string EventName;
	[Header("Parameter to send (not required)")]
	public string ParameterName;
	public string Parameter;

	public override void OnEvent()
	{
		// The comparison is exact, so a ParameterName made only of spaces still sends a property.
		if (ParameterName == string.Empty) {
			Amplitude.Instance.logEvent(EventName);
		} else {
			Dictionary<string, object> analytics = new Dictionary<string, object>{
				{ ParameterName, Parameter }
			};
			string logText = "Analytics " + EventName + "\n";
			foreach (KeyValuePair<string, object> pair in analytics) {
				logText = logText + pair.ToString() + "\n";
			}
			Amplitude.Instance.logEvent(EventName, analytics);
		}
	}
}
