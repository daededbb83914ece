/*
 * Logs a fixed event with no properties when the scene starts, and again each time the app resumes
 * if logOnPause is set.
 */
using System.Collections.Generic;

public class AnalyticsEnterScene : UnityEngine.MonoBehaviour
{
	public string eventName = string.Empty;
	//Do not remove
	public bool logOnPause = true;

	// Use this for initialization
	private void Start ()
	{
		logEvent ();
	}

	private void logEvent ()
	{
		Dictionary<string,object> eventProperties = new Dictionary<string, object> {
		};
		Amplitude.Instance.logEvent (eventName, eventProperties);
	}

	public void OnApplicationPause (bool pause)
	{
		if (logOnPause && !pause) {
			logEvent ();
		}
	}
}
