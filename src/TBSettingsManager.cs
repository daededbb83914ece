/*
 * Applies the user settings stored in External to the scene and broadcasts each change through
 * static events. Awake registers the first instance, splits the comma-separated language list and
 * points the language cursor at External's current language. Start then applies the stored labels,
 * audio and language, firing each event once. While the manager is enabled, the four tray buttons'
 * static events are routed into the toggle and cycle methods. Each setter writes back to External
 * before raising its event, and audioOn and labelsOn read External, not local state.
 */
using UnityEngine;
using UnityEngine.Audio;

public class TBSettingsManager : MonoBehaviour
{

	public const string kVolumeParam = "Master Volume";
	public AudioMixer masterAudio;
	public GameObject labelsContainer;

	private static TBSettingsManager _instance;

	/// <summary>
	/// In play mode this returns only what Awake stored; outside play mode a missing instance is
	/// looked up in the scene.
	/// </summary>
	public static TBSettingsManager sharedInstance
	{
		get
		{
			if (_instance == null && !Application.isPlaying)
				_instance = FindObjectOfType<TBSettingsManager>();
			return _instance;
		}
	}
	
	public delegate void TBSettingsManagerColorEvent(TBSettingsManager manager, Color color);
	public static event TBSettingsManagerColorEvent ColorChanged;
	
	public delegate void TBSettingsManagerLabelEvent(TBSettingsManager manager, bool activated);
	public static event TBSettingsManagerLabelEvent LabelsToggled;
	
	public delegate void TBSettingsManagerAudioEvent(TBSettingsManager manager, bool activated);
	public static event TBSettingsManagerAudioEvent AudioToggled;
	
	public delegate void TBSettingsManagerLanguageEvent(TBSettingsManager manager, string language, bool byUser);
	public static event TBSettingsManagerLanguageEvent LanguagedChanged;

	Color _color;
	public Color color
	{
		get { return _color; }
	}
	
	string[] _languages;
	int _languageItr = 0;
	
	
	protected virtual void Awake()
	{
		// Only the first manager to wake becomes the shared instance; later ones leave it
		// unchanged.
		if (_instance == null)
			_instance = this;

		// Entries are not trimmed, so the list needs no spaces around its commas for the exact
		// match in matchLanguageIteratorToLanguage to succeed.
		_languages = External.DashboardGetLanguagesSetByUser().Split(',');

		// Awake runs before Start, so _languageItr is set before Start applies it; with no match
		// it stays 0.
		matchLanguageIteratorToLanguage(External.DashboardGetLanguage());
	}
	
	protected virtual void Start()
	{
		setLabelsOn(External.DashboardGetLabelsOn() == 0 ? false : true);
		setAudioOn(External.DashboardGetAudioOn() == 0 ? false : true);

		changeToLanguage(_languageItr);
	}

	protected virtual void OnDisable()
	{
		TBTrayButtonColor.TrayButtonColorChanged -= TBTrayButtonColor_TrayButtonColorChanged;
		TBTrayButtonLanguages.TrayButtonLanguageChanged -= TBTrayButtonLanguages_TrayButtonLanguageChanged;
		TBTrayButtonLabels.TrayButtonLabelsToggled -= TBTrayButtonLabels_TrayButtonLabelsToggled;
		TBTrayButtonAudio.TrayButtonAudioToggled -= TBTrayButtonAudio_TrayButtonAudioToggled;
	}
	
	/// <summary>
	/// The static events hold a reference to this component, so each += here is paired with a -= in
	/// OnDisable.
	/// </summary>
	protected virtual void OnEnable()
	{
		TBTrayButtonColor.TrayButtonColorChanged += TBTrayButtonColor_TrayButtonColorChanged;
		TBTrayButtonLanguages.TrayButtonLanguageChanged += TBTrayButtonLanguages_TrayButtonLanguageChanged;
		TBTrayButtonLabels.TrayButtonLabelsToggled += TBTrayButtonLabels_TrayButtonLabelsToggled;
		TBTrayButtonAudio.TrayButtonAudioToggled += TBTrayButtonAudio_TrayButtonAudioToggled;
	}
    #region events
	protected void TBTrayButtonAudio_TrayButtonAudioToggled(TBTrayButtonAudio button)
	{
		toggleAudio();
	}
	protected void TBTrayButtonLabels_TrayButtonLabelsToggled (TBTrayButtonLabels button)
	{
		toggleLabels();
	}

	protected void TBTrayButtonLanguages_TrayButtonLanguageChanged(TBTrayButtonLanguages button)
	{
		changeToNextLanguage(true);
	}

	protected void TBTrayButtonColor_TrayButtonColorChanged (TBTrayButtonColor button)
	{
		changeToNextColor();
	}
    #endregion events
    #region settings methods
    public bool audioOn()
    {
		return External.DashboardGetAudioOn() == 0 ? false : true;
    }

	public void toggleAudio()
	{
		setAudioOn(!audioOn());
	}

	public void setAudioOn(bool on)
	{
		float vol;

		// The rest runs only when a mixer is assigned and exposes the parameter; otherwise an
		// error is logged and neither External nor the listeners are told.
		if (masterAudio != null && masterAudio.GetFloat(kVolumeParam, out vol))
		{
			if (on)
				vol = 0.0f;
			else vol = -80.0f;
			masterAudio.SetFloat(kVolumeParam, vol);
			External.DashboardSetAudioOn(on ? 1 : 0);
			// The argument comes from the volume just set, so it is true exactly when on is true.
			if (AudioToggled != null)
				AudioToggled(this, vol == 0.0f ? true : false);
		}
		else Debug.LogError("Master Audio Mixer has no master volume exposed!", this);
	}

	public bool labelsOn()
	{
		return External.DashboardGetLabelsOn() == 0 ? false : true;
	}

	public void toggleLabels()
	{
		setLabelsOn(!labelsOn());
	}

	public void setLabelsOn(bool on)
	{			
		// labelsContainer must be assigned, since it is used without a null check.
		labelsContainer.SetActive(on);
		External.DashboardSetLabelsOn(on ? 1 : 0);

		if (LabelsToggled != null)
			LabelsToggled(this, labelsContainer.activeSelf);
	}

	public void changeToNextLanguage(bool byUser)
	{
		if (_languages != null && _languages.Length > 0)
			changeToLanguage((_languageItr + 1) % _languages.Length, byUser);
	}
	
	public void changeToLanguage(int index, bool byUser = false)
	{
		if (_languages != null && index >= 0 && index < _languages.Length)
		{
			string language = _languages[index];
			_languageItr = index;
			// External looks the code up in its own list and falls back to index 0 when the code
			// is absent.
			External.DashboardSetLanguage(language);
			if (LanguagedChanged != null)
				LanguagedChanged(this, language, byUser);
		}
	}

	public string language()
	{
		if (_languages != null && _languageItr >= 0 && _languageItr < _languages.Length)
			return _languages[_languageItr];

		return "en";
	}

	void matchLanguageIteratorToLanguage(string language)
	{
		Debug.Log("Trying to match: " + language);
		// The loop takes the first exact match and leaves _languageItr unchanged when none is
		// found.
		for (int i = 0; i < _languages.Length; i++)
		{
			if (_languages[i] == language)
			{
				_languageItr = i;
				break;
			}
		}
	}

	public void changeToNextColor()
	{
		int i = External.DashboardGetColorIndex();
		// The pre-increment passes the next index, and changeToColor wraps it: with 21 colours,
		// index 20 goes to 21 % 21 = 0.
		changeToColor(++i);
	}

	public void changeToColor(int index)
	{
		// The index must be non-negative, because C# % keeps the sign of a negative value and the
		// lookup would then fail.
		index = index % External.DashboardGetNumberOfColors();
		string c;

		c = External.DashboardGetColorAt(index);

		External.DashboardSetColor(c);

		_color = c.toRGBColor();

		if (ColorChanged != null)
			ColorChanged(this, _color);
	}

	public void loadCurrentColor()
	{
		changeToColor(External.DashboardGetColorIndex());
	}
    #endregion settings methods
}
