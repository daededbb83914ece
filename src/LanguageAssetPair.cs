/*
 * Serializable pairing of a language code with a text asset.
 */
using UnityEngine;

[System.Serializable]
public class LanguageAssetPair
{
	public string LanguageCode;
	public TextAsset TextAsset;
}
