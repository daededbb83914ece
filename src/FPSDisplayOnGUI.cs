/*
 * In debug builds only, draws the smoothed frame rate as text in the top right corner on every
 * OnGUI pass.
 */
using UnityEngine;

public class FPSDisplayOnGUI : MonoBehaviour {
    private float deltaTime = 0.0f;

    void Update() {
        // This is an exponential moving average: each frame moves the stored frame time 10% toward
        // the latest one, which evens out spikes.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }

    void OnGUI() {
        if (Debug.isDebugBuild) {
            int w = Screen.width, h = Screen.height;

            GUIStyle style = new GUIStyle();

            Rect rect = new Rect(0, 0, w, h * 2 / 100);
            style.alignment = TextAnchor.UpperRight;
            // The font size and the label rect scale with screen height; for example, 4% of a
            // 1080-pixel screen is 43 pixels.
            style.fontSize = h * 4 / 100;
            style.normal.textColor = new Color(0f, 0f, 0.5f, 1.0f);
            float msec = deltaTime * 1000.0f;
            float fps = 1.0f / deltaTime;
            string text = string.Format("{0:F2} FPS", fps);
            GUI.Label(rect, text, style);
        }
    }
}
