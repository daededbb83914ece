/*
 * Makes a touch button that sets the global theme when tapped or pressed. It grows by
 * scaleByOnPress with a DOTween ease and pulses the registered audio variable, then shrinks back
 * on release. Its selectedState object is shown only while the global theme equals this button's
 * theme, and OnEnable applies the current theme immediately.
 */
using UnityEngine;

using DG.Tweening;

public class ThemeChangeButton : MonoBehaviour , IAudioVariable
{
	public delegate void TapNewColorAnalyticsEvent ();
	public static event TapNewColorAnalyticsEvent TapNewColorAnalytics;

	public float scaleByOnPress = 1f;
	public Theme changeToTheme;

	public GameObject selectedState;
	private Vector3 _originalScale;
	private AudioVariableInfo _themeChangeAudio;

	void Awake ()
	{
		// Scaling always starts from this Awake value, so repeated presses do not compound: with a
		// base of 1 and scaleByOnPress 1.2, each press tweens to 1.2.
		_originalScale = this.transform.localScale;
	}

	public void registerAudioVariables (AudioVariableMasterList master)
	{
		master.registerAudioVariable ("Pick Facade Color", ref _themeChangeAudio, 0f);
	}

	void OnTap (TouchScript.Gestures.TapGesture gesture)
	{
		activate ();
	}

	void OnPress (TouchScript.Gestures.PressGesture gesture)
	{
		activate ();
	}

	void OnRelease (TouchScript.Gestures.ReleaseGesture gesture)
	{
		deactivate ();
	}

	public void activate ()
	{
		if (TapNewColorAnalytics != null)
			TapNewColorAnalytics.Invoke ();

		ThemeManager.currentTheme = changeToTheme;
		this.transform.DOScale (_originalScale * scaleByOnPress, 0.3f).SetEase (Ease.InOutSine);
		if (_themeChangeAudio != null) _themeChangeAudio.pulseValue (1f);
	}

	public void deactivate ()
	{
		this.transform.DOScale (_originalScale, 0.3f).SetEase (Ease.InOutSine);
	}

	public void OnEnable ()
	{
		ThemeManager.ThemeChanged += ThemeManager_ThemeChanged;
		ThemeManager_ThemeChanged (ThemeManager.currentTheme);
	}

	public void OnDisable ()
	{
		ThemeManager.ThemeChanged -= ThemeManager_ThemeChanged;
	}

	void ThemeManager_ThemeChanged (Theme theme)
	{
		if (theme == changeToTheme) {
			if (selectedState != null)
				selectedState.SetActive (true);
		} else {
			if (selectedState != null)
				selectedState.SetActive (false);
		}
	}
}
