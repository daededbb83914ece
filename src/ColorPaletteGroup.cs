/*
 * Holds named palettes, each an ordered list of colors indexed by category, and answers lookups by
 * name or index. Misses return null or -1, and an out-of-range category gives white.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ColorPaletteGroup : MonoBehaviour
{
	[Serializable]
	public class ColorPalette
	{
		public string name;
		public List<Color> categories = new List<Color> ();	
	
		public int categoryIndexForColor (Color color)
		{
			for (int i = 0; i < categories.Count; ++i) {
				// The first category equal to the color wins, and -1 means none matched.
				if (categories [i] == color) {
					return i;
				}
			}

			return -1;
		}
	}

	public List<string> masterPaletteCategories = new List<string> ();
	public List<ColorPalette> palettes = new List<ColorPalette> ();

	public ColorPalette colorPaletteByName (string name)
	{
		foreach (ColorPalette cp in palettes) {
			if (name == cp.name) {
				return cp;
			}
		}

		return null;
	}

	public ColorPalette colorPaletteByIndex (int index)
	{
		if (index >= 0 && index < palettes.Count) {
			return palettes [index];
		}

		return null;
	}

	public Color colorForPaletteIndex (ColorPalette cp, int index)
	{
		if (index >= 0 && index < cp.categories.Count) {
			return cp.categories [index];
		}

		Debug.Log ("out of range color!");
		return Color.white;
	}

	public int randomPaletteIndex ()
	{
		// The integer Range excludes its maximum, so the result is 0 to Count-1. With no palettes
		// it returns 0, which colorPaletteByIndex turns into null.
		return UnityEngine.Random.Range (0, palettes.Count);
	}

	public int GetMatchingColorPalette (int index, string keyword)
	{
		ColorPalette cp = colorPaletteByIndex (index);
		// Example: palette "Forest" with keyword "_dark" looks up the palette named "Forest_dark".
		string name = cp.name + keyword;

		int colorPaletteIndex = paletteIndexByPaletteName (name);
		if (colorPaletteIndex != -1) {
			return colorPaletteIndex;
		} 

		Debug.LogError ("cannot find matching palette");
		return -1;
	}

	public int paletteIndexByPaletteName (string paletteName)
	{
		for (int i = 0; i < palettes.Count; ++i) {
			if (palettes [i].name == paletteName) {
				return i;
			}
		}

		Debug.LogError ("cannot find palette of this name " + paletteName);
		return -1;
	}
}
