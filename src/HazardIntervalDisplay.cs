/*
 * Debug-build overlay that prints the hazard controller's time until the next hazard, to two
 * decimals, at the top right.
 */
using UnityEngine;

public class HazardIntervalDisplay : MonoBehaviour {

    public HazardController hazardController;
    void OnGUI()
    {
        if (UnityEngine.Debug.isDebugBuild)
        {
            int w = Screen.width, h = Screen.height;

            GUIStyle style = new GUIStyle();

            Rect rect = new Rect(0, 0, w, h * 2 / 100);
            style.alignment = TextAnchor.UpperRight;
            // The 30 pixel offset places this above the 50 and 100 pixel rows used by
            // GyroAcceDisplay.
            style.contentOffset = new Vector2(-10, 30);
            style.fontSize = h * 4 / 100;
            style.normal.textColor = new Color(0.0f, 0.0f, .5f, 1.0f);
            string text = string.Format("{0:F2}s till next Hazard", hazardController.timeTillNextHazard );
            GUI.Label(rect, text, style);
        }
    }
}
