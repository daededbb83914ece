/*
 * Logs an enter event and a timed exit event for each navigation state: enter names wrap the state
 * name in prepend and append, and exit names prefix it with Exit. A state change logs the old
 * state's exit before the new one's enter. Logging an exit zeroes the inherited duration, so each
 * exit reports the time since the last exit. Nothing is logged before the building floors finish
 * generating.
 */
using System.Collections.Generic;

public class AnalyticsEnterAndExitLayers : AnalyticsAbstractDuration
{
	//Do not remove
	public bool logOnPause = true;
	public string prepend = "Enter ";
	public string append = " Wide View";
	public NavigationController navigationController;
	/// <summary>
	/// Stays false until the floors finish generating and is never cleared, so a re-enabled
	/// component keeps logging from then on.
	/// </summary>
	bool _startLogging;

	private void OnEnable ()
	{
		_duration = 0;
		StateBehaviorManager.StateChanged += StateBehaviorManager_StateChanged;
		NavigationController.AboutToExitCurrentScene += NavigationController_AboutToExitCurrentScene;
		// navigationController must be assigned before enabling, since it is used here without a
		// null check.
		navigationController.BuildingFloorsFinishedGenerating += NavigationController_BuildingFloorsFinishedGenerating;
	}

	private void OnDisable ()
	{
		StateBehaviorManager.StateChanged -= StateBehaviorManager_StateChanged;
		NavigationController.AboutToExitCurrentScene -= NavigationController_AboutToExitCurrentScene;
		navigationController.BuildingFloorsFinishedGenerating -= NavigationController_BuildingFloorsFinishedGenerating;
	}

	private void StateBehaviorManager_StateChanged (int newStateUUID, int oldStateUUID)
	{
		// The exit goes first so it reports and clears the old state's duration before the new
		// state's enter is logged.
		logExitEvent (oldStateUUID);
		logEnterEvent (newStateUUID);
	}

	private void NavigationController_BuildingFloorsFinishedGenerating (NavigationController navigationController)
	{
		_startLogging = true;
		// Logs the state that is already current at this point, because any earlier change was
		// ignored while logging was off.
		logEnterEvent (StateBehaviorManager.sharedInstance.currentStateUUID);
	}

	private void NavigationController_AboutToExitCurrentScene (NavigationController navigationController)
	{
		logExitEvent (StateBehaviorManager.sharedInstance.currentStateUUID);
	}

	void logEnterEvent (int uuid)
	{
		int index = StateBehaviorManager.sharedInstance.indexForStateUUID (uuid);
		if (_startLogging && StateBehaviorManager.sharedInstance.validStateIndex (index)) {
			logEnterEvent (StateBehaviorManager.sharedInstance.stateNameForIndex (index));
		}
	}

	void logEnterEvent (string layerName)
	{
		Amplitude.Instance.logEvent (prepend + layerName + append);
	}

	void logExitEvent (int uuid)
	{
		int index = StateBehaviorManager.sharedInstance.indexForStateUUID (uuid);
		if (_startLogging && StateBehaviorManager.sharedInstance.validStateIndex (index)) {
			logExitEvent (StateBehaviorManager.sharedInstance.stateNameForIndex (index));
		}
	}

	void logExitEvent (string layerName)
	{
		Dictionary<string,object> eventProperties = new Dictionary<string, object> {
			{ "Duration (Min)", minutes () },
			{ "Duration (Sec)", seconds () }
		};
		Amplitude.Instance.logEvent ("Exit " + layerName, eventProperties);
		// Zeroing here makes the next exit measure time only from this exit onward; enter events
		// never reset the timer.
		_duration = 0;
	}

	public void OnApplicationPause (bool pause)
	{
		// Pausing closes the current state with an exit, which zeroes the timer, and resuming logs
		// its enter again, so a backgrounded session splits into two visits.
		if (logOnPause) {
			if (pause) {
				logExitEvent (StateBehaviorManager.sharedInstance.currentStateUUID);
			} else {
				logEnterEvent (StateBehaviorManager.sharedInstance.currentStateUUID);
			}
		}
	}
}
