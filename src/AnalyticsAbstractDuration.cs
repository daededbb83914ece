/// <summary>
/// Accumulates elapsed real seconds by undoing the time scale read once at Start: at scale 2 the
/// multiplier is 0.5, so two scaled seconds add one. The minutes and seconds methods format the
/// total as text.
/// </summary>
public class AnalyticsAbstractDuration : UnityEngine.MonoBehaviour
{
	protected float _duration;
	protected float _timeScaleMultiplier;

	// Use this for initialization
	protected virtual void Start ()
	{
		//this allows duration to be independent of game speed
		if (UnityEngine.Time.timeScale != 0)
			_timeScaleMultiplier = 1.0f / UnityEngine.Time.timeScale;
		else
			_timeScaleMultiplier = 1f;
	}

	protected virtual void Update ()
	{
		_duration += UnityEngine.Time.deltaTime * _timeScaleMultiplier;
	}

	protected string minutes ()
	{
		return (_duration / 60.0f).ToString ("#.0");
	}

	protected string seconds ()
	{
		return (_duration).ToString ("#");
	}
}
