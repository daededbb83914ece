// Stand-in for Unity's device input (Input, Gyroscope, TouchScreenKeyboard, SystemInfo): no sensors, no keyboard;
// touches come through the TouchScript stand-in. Only a key press (the player's back key) can be fed in.
namespace UnityEngine
{
    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        static readonly Gyroscope gyroscope = new Gyroscope();
        static KeyCode pressedKey;
        static int pressedFrame = -1;

        public static DeviceOrientation deviceOrientation => DeviceOrientation.Unknown;
        public static Gyroscope gyro => gyroscope;

        /// <summary>Stand-in only: the key reads as pressed down during the first frame in which it is asked for.</summary>
        public static void PressKey(KeyCode key) { pressedKey = key; pressedFrame = -1; }

        public static bool GetKeyDown(KeyCode key)
        {
            if (key == KeyCode.None || key != pressedKey) return false;
            if (pressedFrame == -1) pressedFrame = Time.frameCount;
            if (pressedFrame == Time.frameCount) return true;
            pressedKey = KeyCode.None;
            return false;
        }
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
