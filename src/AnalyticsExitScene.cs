/*
 * Logs a named event with the time since enabling when the component is disabled and, if
 * logOnPause is set, on app pause.
 */
using System.Collections.Generic;

public class AnalyticsExitScene : AnalyticsAbstractDuration
{
	public string eventName = string.Empty;
	public bool logOnPause = true;

	private void OnEnable ()
	{
		_duration = 0;
	}

	private void OnDisable ()
	{
		logEvent ();
	}

	private void logEvent ()
	{
		Dictionary<string,object> eventProperties = new Dictionary<string, object> {
			{ "Duration (Min)", minutes () },
			{ "Duration (Sec)", seconds () }
		};
		Amplitude.Instance.logEvent (eventName, eventProperties);
	}

	public void OnApplicationPause (bool pause)
	{
		if (logOnPause && pause) {
			logEvent ();
			// Resetting after the pause log means a later disable reports only the time after
			// resuming.
			_duration = 0;
		}
	}
}
