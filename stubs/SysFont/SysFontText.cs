// Stand-in for the SysFont plug-in's SysFontText (system-font text mesh): a state holder; only what src/ calls.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class SysFontText : MonoBehaviour
{
    public enum PivotAlignment
    {
        LowerLeft, LowerCenter, LowerRight,
        MiddleLeft, MiddleCenter, MiddleRight,
        UpperLeft, UpperCenter, UpperRight
    }

    public string Text = "";
    public int FontSize = 16;
    public Color FontColor = Color.white;
    public PivotAlignment Pivot = PivotAlignment.MiddleCenter;
    public string Language = "";

    public void SetLanguage(string language) { Language = language; }

    // No font is rasterised: the size is estimated at half the font size a character and one font size a line.
    public int TextWidthPixels
    {
        get
        {
            int widest = 0;
            foreach (string line in (Text ?? "").Split('\n')) widest = Mathf.Max(widest, line.Length);
            return widest * FontSize / 2;
        }
    }

    public int TextHeightPixels { get { return string.IsNullOrEmpty(Text) ? 0 : Text.Split('\n').Length * FontSize; } }
}
