/*
 * Answers the app's dashboard queries from static fields, so every caller shares one set of
 * values. The user's colour index, audio and labels flags and language index are private statics
 * that the setters overwrite and keep in PlayerPrefs (a new start reads them back from there), and
 * the getters read back. The language calls resolve
 * the stored index against the user's language list from CONTENT_LanguageCode. Localized text goes
 * through TranslationManager, and GetIOSType sorts the device by its physical screen diagonal. The
 * other calls return fixed or Unity values, or take their arguments without acting on them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dashboard bridge.
/// </summary>
public static class External
{
	/// <summary>
	/// These are public and writable: the sunrise and sunset getters return whatever is stored here
	/// when they are called.
	/// </summary>
	public static int sunriseHour = 5;
	public static int sunriseMinute = 0;
	public static int sunsetHour = 20;
	public static int sunsetMinute = 0;
	
	
	public static int DashboardStartLocationService() 
	{ 

		return 1;
	}
	
	public static int DashboardGetSunriseHour()
	{
		return sunriseHour;
	}
	
	public static int DashboardGetSunriseMinute()
	{
		return sunriseMinute;
	}
	
	public static int DashboardGetSunsetHour()
	{
		return sunsetHour;
	}
	
	public static int DashboardGetSunsetMinute()
	{
		return sunsetMinute;
	}
	

	public static int DashboardGetRetinaScale()
	{
		return 1;
	}
	
	public static int DashboardShouldAutoContinue()
	{
		return 1;
	}
	
	public static void PopUnityViewController()
	{
		
	}

	
	/// <summary>
	/// DashboardCurrentUserId returns this until EditorTestSetCurrentUserId replaces it.
	/// </summary>
	private static string _userId = "testUser";
	

	/// <summary>
	/// Only call in the editor to test user specific data!
	/// </summary>
	public static void EditorTestSetCurrentUserId(string userId)
	{
		_userId = userId;
	}
	
	/// <summary>
	/// Gets UID of current user as seen by the Dashboard
	/// </summary>
	public static string DashboardCurrentUserId()
	{
		return _userId;
	}
	
	
	/// <summary>
	/// Array order defines the colour indexes used by currentColor and by TBSettingsManager's
	/// cycling, and DashboardSetColor matches entries by exact string, spacing included.
	/// </summary>
	private static string[] colors = new string[]{"243, 161, 0", "30, 193, 214", "253, 61, 86", "43, 136, 205", "99, 112, 102", "241, 93, 66", "112, 152, 60", "96, 79, 153", "185, 0, 117", "177, 186, 29", "242, 113, 120", "0, 164, 172", "153, 212, 180", "231, 64, 126", "163, 175, 165", "235, 56, 43", "255, 127, 0", "40, 105, 149", "237, 199, 0", "156, 102, 56", "211, 25, 32"};
	private static int currentColor = PlayerPrefs.GetInt("DashboardColor", 0);

	/// <summary>
	/// Gets the color for the body
	/// </summary>
	public static string DashboardGetColor()
	{
		return colors[currentColor];
	}
	/// <summary>
	/// Gets the username of the current user
	/// </summary>
	public static string DashboardGetUsername()
	{
		return "DALTEVIO";
	}
	/// <summary>
	/// specify a particular color
	/// </summary>
	public static void DashboardSetColor(string color)
	{
		// IndexOf gives -1 for a string not in the array, such as one written without the spaces,
		// and that falls back to index 0.
		currentColor = System.Array.IndexOf(colors, color);
		if (currentColor < 0)
			currentColor = 0;
		PlayerPrefs.SetInt("DashboardColor", currentColor);
	}

	public static int DashboardGetNumberOfColors()
	{
		return colors.Length;
	}

	public static string DashboardGetColorAt(int index)
	{
		return colors[index];
	}

	public static int DashboardGetColorIndex()
	{
		return currentColor;
	}


	private static int _audioOn = PlayerPrefs.GetInt("DashboardAudioOn", 1);
	private static int _labelsOn = PlayerPrefs.GetInt("DashboardLabelsOn", 1);

	/// <summary>
	/// Gets current status of Audio for the active user.
	/// </summary>
	public static int DashboardGetAudioOn()
	{
		return _audioOn;
	}
	/// <summary>
	/// Gets current status of Labels for the active user.
	/// </summary>
	public static int DashboardGetLabelsOn()
	{
		return _labelsOn;
	}

	/// <summary>
	/// Sets current status of Audio for the active user.
	/// </summary>
	public static void DashboardSetAudioOn(int on)
	{
		_audioOn = on;
		PlayerPrefs.SetInt("DashboardAudioOn", on);
	}
	/// <summary>
	/// Sets current status of Labels for the active user.
	/// </summary>	
	public static void DashboardSetLabelsOn(int on)
	{
		_labelsOn = on;
		PlayerPrefs.SetInt("DashboardLabelsOn", on);
	}

	private static int currentLanguage = PlayerPrefs.GetInt("DashboardLanguage", 0);

	/// <summary>
	/// currentLanguage is an index into the user's language list, so the code it yields depends on
	/// that list at call time; an index past the end falls back to "en".
	/// </summary>
	public static string DashboardGetLanguage()
	{
		List<string> languages = CONTENT_LanguageCode.inst.languageListSetByUser();
		if (currentLanguage < languages.Count)
			return languages[currentLanguage];
		return "en";
	}

	public static void DashboardSetLanguage(string language)
	{
		List<string> languages = CONTENT_LanguageCode.inst.languageListSetByUser();
        // A language not in the list resets the index to 0, the list's first entry.
        int i = languages.IndexOf(language);
        if (i >= 0 && i < languages.Count)
            currentLanguage = i;
		else currentLanguage = 0;
		PlayerPrefs.SetInt("DashboardLanguage", currentLanguage);
	}

	public static int DashboardAvatarIndex()
	{
		// Unity's integer Random.Range excludes its upper bound, so each call gives a fresh value
		// from 0 to 6.
		return Random.Range(0, 7);
	}
	
	public static int DashboardVideoCameraAllowed()
	{
		return 1;
	}
	
	public static void DashboardWriteImageToLibrary(string path)
	{
		
	}
	
	public static string DashboardGetLanguagesSetByUser() 
	{ 
		return CONTENT_LanguageCode.inst.DashboardGetLanguagesSetByUser();
	}
	
	
	public static int DashboardStateIdentifier() 
	{ 
		return 0;
	}
	
	public static void DashboardSetStatusBarVisible(int visible) 
	{ 
		
	}
	
	public static int DashboardImageLibraryAllowed() 
	{ 
		return 1;
	}
	
	public static void DashboardShowU3dxtInitalizeBegin()
	{ 
		
	}
	public static void DashboardShowU3dxtInitalizeEnd()
	{ 
		
	}
	
	public static void DashboardShowPDF(string language)
	{ 
		
	}
	
	
	public static void DashboardShowAlert(string title, string message, string dismissMessage)
	{ 	
	}
	
	
	public static void DashboardShowAlertAndSettings(string title, string message, string dismissMessage)
	{ 
		DashboardShowAlert(title, message, dismissMessage);
	}
	
	
	public static void DashboardSetClipboard(string text)
	{
		
	}
	
	public static string DashboardGetClipboard()
	{		
		return string.Empty;
	}

	public static string DashboardLocalizeLanguage(string key, string language)
	{
		// The shared TranslationManager is switched to the requested language when it differs and
		// is left switched, so later translations elsewhere also use that language.
		if (TranslationManager.Instance.LanguageCode != language)
			TranslationManager.Instance.SetLanguage(language);

		string returned = TranslationManager.Instance.Translate(key, true);
		return returned;
	}
	
	
	public static string DashboardCloudDocumentsPath()
	{		
		return Application.persistentDataPath;
		
	}
	
	public static IOSType GetIOSType()
	{
		IOSType returned = IOSType.iPad;
		float dpi = (Screen.dpi <= 0 ? 200 : Screen.dpi); // screen dpi can be 0 by chance

		// The pixel diagonal divided by dpi gives the diagonal in inches: 1920 by 1080 at 400 dpi
		// is about 2203 pixels, or 5.5 inches, so iPhone, while anything above 6 is iPad.
		double d = System.Math.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height);
		double screenSize = d / dpi;

		if (screenSize <= 6)
		{
			returned = IOSType.iPhone;
		}
		else returned = IOSType.iPad;

		return returned;
	}
}
