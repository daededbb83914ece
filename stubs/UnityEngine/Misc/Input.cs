// Stand-in for Unity's device input (Input, Gyroscope, TouchScreenKeyboard, SystemInfo): no sensors, no keyboard;
// touches come through the TouchScript stand-in.
namespace UnityEngine
{
    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        static readonly Gyroscope gyroscope = new Gyroscope();

        public static DeviceOrientation deviceOrientation => DeviceOrientation.Unknown;
        public static Gyroscope gyro => gyroscope;

        public static bool GetKeyDown(KeyCode key) => false;
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Vector3 userAcceleration => Vector3.zero;
        public Quaternion attitude => Quaternion.identity;
    }

    public enum TouchScreenKeyboardType { Default }

    /// <summary>Opens and is at once dismissed with its text unchanged, as nobody types.</summary>
    public class TouchScreenKeyboard
    {
        public static bool hideInput { get; set; }
        public string text { get; set; }
        public bool active { get; set; }
        public bool done => true;

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline) =>
            new TouchScreenKeyboard { text = text };
    }

    public static class SystemInfo
    {
        public static string deviceModel => "Stand-in";
    }
}
