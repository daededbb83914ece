/*
 * Debug overlay, shown only in debug builds while the gyro is on. At the top right it prints the
 * sideways user acceleration, the value AddWind compares with 0.18, and the attitude as Euler
 * angles.
 */
using UnityEngine;

public class GyroAcceDisplay : MonoBehaviour
{
    public bool acceleration = true;
    public bool angle = true;
    void OnGUI()
    {
        if (UnityEngine.Debug.isDebugBuild && Input.gyro.enabled)
        {
            int w = Screen.width, h = Screen.height;

            if (acceleration)
            {
                GUIStyle style = new GUIStyle();

                // Integer arithmetic: a 1080-pixel-high screen gives a 21-pixel rect and a
                // 43-pixel font; the 50 and 100 pixel offsets stack the two labels.
                Rect rect = new Rect(0, 0, w, h * 2 / 100);
                style.alignment = TextAnchor.UpperRight;
                style.contentOffset = new Vector2(-10, 50);
                style.fontSize = h * 4 / 100;
                style.normal.textColor = new Color(0.0f, 0.0f, .5f, 1.0f);
                string text = string.Format("{0:F2} accX", Input.gyro.userAcceleration.x);
                GUI.Label(rect, text, style);
            }

            if (angle)
            {
                GUIStyle style = new GUIStyle();

                Rect rect = new Rect(0, 0, w, h * 2 / 100);
                style.alignment = TextAnchor.UpperRight;
                style.contentOffset = new Vector2(-10, 100);
                style.fontSize = h * 4 / 100;
                style.normal.textColor = new Color(0.0f, 0.0f, .5f, 1.0f);
                string text = string.Format("{0:F2} angle", Input.gyro.attitude.eulerAngles);
                GUI.Label(rect, text, style);
            }
        }
    }
}
