/*
 * Fades a full-screen tinted overlay from transparent to opaque, then fires onFinish once and
 * removes this component. Start builds the one-pixel white texture that OnGUI draws with rising
 * alpha, and OnDestroy releases that texture.
 */
using UnityEngine;

public class CONTENT_GuiFade : MonoBehaviour {

    public float duration = 0.15f;
    GUIStyle backgroundStyle = new GUIStyle();
    Texture2D texture;
    float time = 0;
    public System.Action onFinish;

    // Use this for initialization
    public void Start () {
        texture = new Texture2D(1, 1);
        texture.SetPixel(0, 0, new Color(1, 1, 1));
        texture.Apply();
        backgroundStyle.normal.background = texture;
	}

    public void OnGUI()
    {
        if (time >= 1f)
        {
            if (onFinish != null)
            {
                // The callback is cleared before it is invoked so it runs once, even if OnGUI runs
                // again before the deferred Destroy takes effect.
                System.Action callback = onFinish;
                onFinish = null;
                callback();
            }

            Destroy(this);
        }

        if (Event.current.type == EventType.Repaint)
        {
            // Progress advances only on Repaint because OnGUI runs several times per frame; with
            // duration 0.15, time reaches 1 after about 0.15 unscaled seconds.
            time += Time.unscaledDeltaTime / duration;
        }

		GUI.color = new Color(0.8980392f, 0.92156863f, 0.8901961f,Mathf.Clamp01(time));
		GUI.Label(new Rect(-10, -10, Screen.width + 10, Screen.height + 10), texture, backgroundStyle);
	}

    void OnDestroy()
    {
        if (texture != null)
        {
            Destroy(texture);
        }
    }
}
