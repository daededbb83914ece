/*
 * Extension helpers for linear remapping, for converting RGB colours to and from hex, character
 * and Base64 strings, and for measuring or shrinking bounds. Alpha is dropped when encoding and
 * set to 255 when decoding.
 */
using UnityEngine;
using System;
using System.Globalization;
using System.Linq;

public static class ExtensionMethods
{
	public static float Remap (this float value, float from1, float to1, float from2, float to2)
	{
		// Linear map: 5 from 0..10 into 100..200 gives 150; values outside the source range
		// extrapolate.
		return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
	}

	public static string ToHex (this Color32 color)
	{
		string hex = color.r.ToString ("X2") + color.g.ToString ("X2") + color.b.ToString ("X2");
		return hex;
	}

	public static Color32 Color32FromHex (string hex)
	{
		// Expects at least six hex digits starting with red, with no prefix; anything else makes
		// Substring or Parse throw.
		return new Color32 (byte.Parse (hex.Substring (0, 2), NumberStyles.HexNumber), byte.Parse (hex.Substring (2, 2), NumberStyles.HexNumber), byte.Parse (hex.Substring (4, 2), NumberStyles.HexNumber), 255);
	}

	public static string ToBytes (this Color32 color)
	{
		string str = Convert.ToChar (color.r).ToString () + Convert.ToChar (color.g).ToString () + Convert.ToChar (color.b).ToString ();
		return str;
	}

	public static Color32 Color32FromBytes (string str)
	{
		return new Color32 (Convert.ToByte (str [0]), Convert.ToByte (str [1]), Convert.ToByte (str [2]), 255);
	}

	public static string ToBase64 (this Color32 color)
	{
		return Convert.ToBase64String (new byte[] {
			color.r,
			color.g,
			color.b
		});
	}

	public static Color32 Color32FromBase64 (string encodedText)
	{
		var bytes = Convert.FromBase64String (encodedText);
		return new Color32 (bytes [0], bytes [1], bytes [2], 255);
	}

	public static Vector2 ProjectOutset (this Bounds self, Vector2 position)
	{
		// Per axis, negative means before the minimum, positive means past the maximum and zero
		// means inside; e.g. min x 0, width 10: x −3 gives −3, x 12 gives 2.
		float xDiff = position.x - self.min.x;
		if (xDiff > 0.0f) {
			xDiff = Mathf.Max (0, xDiff - self.size.x);
		}
		float yDiff = position.y - self.min.y;
		if (yDiff > 0.0f) {
			yDiff = Mathf.Max (0, yDiff - self.size.y);
		}
		return new Vector2 (xDiff, yDiff);
	}

	public static Bounds Inset (this Bounds self, float inset)
	{
		var size = new Vector3 (System.Math.Max (0, self.size.x - inset * 2), System.Math.Max (0, self.size.y - inset * 2), System.Math.Max (0, self.size.z - inset * 2));
		return new Bounds (self.center, size);
	}
}
