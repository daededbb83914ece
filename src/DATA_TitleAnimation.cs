/*
 * Groups language variants of SVG title assets; GetAsset picks a variant by matching the end of
 * each asset's name against a language code.
 */
using UnityEngine;

[System.Serializable]
public class DATA_TitleAnimation
{
	public SVGImporter.SVGAsset[] Title;
	public SVGImporter.SVGAsset[] NoOfLeft;
	public SVGImporter.SVGAsset[] NoOfRight;
	public SVGImporter.SVGAsset[] Series;
	public SVGImporter.SVGAsset Number;
	public Color BarColor = new Color(59f/255f, 179f/255f, 240f/255f);
	
	public SVGImporter.SVGAsset GetAsset (SVGImporter.SVGAsset[] assets, string languageCode)
	{
		foreach (SVGImporter.SVGAsset asset in assets)
		{
			// The first case-insensitive suffix match wins; the method returns null when none
			// matches.
			if (asset.name.EndsWith(languageCode, true, System.Globalization.CultureInfo.InvariantCulture)) return asset;
		}
		
		return null;
	}
	
}
