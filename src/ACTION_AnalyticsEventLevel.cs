/*
 * When the action fires, logs to Amplitude an event named EventNamePrepend followed by the loaded
 * scene's name. Without ParameterName it attaches the seconds since the scene loaded as Level
 * Time; with it, it attaches whole minutes, whole seconds and the given parameter.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("ACTION ⁂/ ACTION_AnalyticsEventLevel ⁂")]
public class ACTION_AnalyticsEventLevel : ActionEvent
{
	[Header("Event name is Application.loadedLevelName, also passes 'Level Time' Time.timeSinceLevelLoad")]
	public string EventNamePrepend;
	[Header("Parameter to send (not required)")]
	public string ParameterName;
	public string Parameter;

	public override void OnEvent()
	{
		if (ParameterName == string.Empty)
		{
			Dictionary<string, object> analytics = new Dictionary<string, object> {
				{ "Level Time", Time.timeSinceLevelLoad }
			};
			Amplitude.Instance.logEvent(EventNamePrepend + Application.loadedLevelName, analytics);
		}
		else
		{
			float rawSeconds = Time.timeSinceLevelLoad;
			// Both casts truncate: 125.7 seconds sends 125 as seconds and (int)(125.7 / 60) = 2 as
			// minutes, so seconds is the full total, not the remainder after minutes.
			Dictionary<string, object> analytics = new Dictionary<string, object>{
				{ "Duration (minutes)", minutesForAnalytics(rawSeconds) },
				{ "Duration (seconds)", secondsForAnalytics(rawSeconds) },
				{ ParameterName, Parameter }
			};
			string logText = EventNamePrepend + Application.loadedLevelName + "\n";
			foreach (KeyValuePair<string, object> pair in analytics)
			{
				logText = logText + pair.ToString() + "\n";
			}
			Amplitude.Instance.logEvent(EventNamePrepend + Application.loadedLevelName, analytics);
		}
	}
	
	private int secondsForAnalytics(float rawSeconds)
	{
		return (int)rawSeconds;
	}
	
	private int minutesForAnalytics(float rawSeconds)
	{
		return (int)(rawSeconds / 60f);
	}
}
