// Stand-in for UnityEngine's GUI, GUIStyle, GUIText, Event, Gizmos and QualitySettings: nothing is drawn headless; settings are kept.
namespace UnityEngine
{
    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
        public Texture2D background { get; set; }
    }

    public sealed class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public Vector2 contentOffset { get; set; }
    }

    public class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Label(Rect position, Texture image, GUIStyle style) { }
    }

    public enum EventType { Repaint }

    /// <summary>The engine calls OnGUI once a frame, as the repaint; no input events reach it headless.</summary>
    public sealed class Event
    {
        public static Event current { get; } = new Event();
        public EventType type => EventType.Repaint;
    }

    public sealed class GUIText : Behaviour
    {
        public string text { get; set; } = "";
    }

    public sealed class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public sealed class QualitySettings
    {
        public static int antiAliasing { get; set; }
    }
}
