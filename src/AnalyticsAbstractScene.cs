/// <summary>
/// Base for per-scene analytics; doEventOnce logs a key only while its stored integer flag is 0,
/// then sets that flag to 1.
/// </summary>
public class AnalyticsAbstractScene : UnityEngine.MonoBehaviour
{
	// Use this for initialization
	protected virtual void OnEnable ()
	{
	}

	protected virtual void OnDisable ()
	{
	}

	protected virtual void doEventOnce (string key)
	{
		if (PlayerPrefVariables.getPropertyInt (key) == 0) {
			Amplitude.Instance.logEvent (key);
			PlayerPrefVariables.setProperty (key, 1);
		}
	}
}
