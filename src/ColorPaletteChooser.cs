/*
 * On Start, optionally picks a random palette index from the group. It then colors every
 * ColorCategoryChooser under this object, inactive ones included, with the palette entry for its
 * category. Both applying methods are virtual, so subclasses can add coloring after the base pass.
 */
using UnityEngine;

public class ColorPaletteChooser : MonoBehaviour
{
	public ColorPaletteGroup paletteGroup;
	[HideInInspector]
	public int paletteIndex;

	public bool pickARandomPaletteOnStart = true;

	void Awake ()
	{
	}

	void Start ()
	{
		if (paletteGroup != null && pickARandomPaletteOnStart) {
			paletteIndex = paletteGroup.randomPaletteIndex ();
		}

		applyPaletteColors ();
	}

	public virtual void applyPaletteColors ()
	{
		if (paletteGroup != null) {
			ColorPaletteGroup.ColorPalette cp = paletteGroup.colorPaletteByIndex (paletteIndex);
			if (cp != null) {
				applyPaletteToGameObject (gameObject, cp);
			}
		}
	}

	public virtual void applyPaletteToGameObject (GameObject obj, ColorPaletteGroup.ColorPalette cp)
	{
		// changing color colorForPaletteIndex
		if (paletteGroup != null) {
			ColorCategoryChooser[] ccc = obj.GetComponentsInChildren<ColorCategoryChooser> (true);

			for (int i = 0; ccc != null && i < ccc.Length; ++i) {
				ColorCategoryChooser c = ccc [i];

				// A category outside the palette yields white and a log message.
				Color newColor = paletteGroup.colorForPaletteIndex (cp, c.colorCategory);
				c.applyColor (newColor);
			}
		}
	}
}
