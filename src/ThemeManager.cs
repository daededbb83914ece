/*
 * Holds the one global theme in a static property that announces changes. ThemeAboutToChange fires
 * with the old and new themes before the value is stored, and ThemeChanged fires after. Setting
 * the current theme again raises nothing, and AllThemes is always replaced by Gray.
 */
using UnityEngine;

public class ThemeManager : MonoBehaviour
{
	public delegate void ThemeChangedEvent (Theme theme);
	public static event ThemeChangedEvent ThemeChanged;

	public delegate void ThemeAboutToChangeEvent (Theme currentTheme, Theme newTheme);
	public static event ThemeAboutToChangeEvent ThemeAboutToChange;
	
	private static Theme _currentTheme = Theme.AllThemes;
	public static Theme currentTheme
	{
		get { return _currentTheme; }
		set
		{
			if (value == Theme.AllThemes) value = Theme.Gray;

			if (_currentTheme != value) {
				if (ThemeAboutToChange != null) {
					ThemeAboutToChange (_currentTheme, value);
				}

				_currentTheme = value;

				if (ThemeChanged != null) {
					ThemeChanged (_currentTheme);
				}
			}
		}
	}
	
	public static int themesCount
	{
		get { return 11; }
	}

	public bool randomizeInitialTheme = false;

	[HideUnlessAttribute ("randomizeInitialTheme", true)]
	public Theme initialTheme;

	void Awake ()
	{
		if (randomizeInitialTheme)
			currentTheme = Theme.Gray + Random.Range (0, themesCount);
		else
			currentTheme = initialTheme;
	}
}
