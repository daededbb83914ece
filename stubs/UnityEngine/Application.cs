// Stand-in for UnityEngine's Time, Debug, Application, Screen, PlayerPrefs and Resources: simulated clock, log to the
// output, the data folder as persistentDataPath, PlayerPrefs kept in a file there, Resources from what scenes/ registers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal const float frameStep = 1f / 60f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// smoothDeltaTime is just deltaTime in this stub, with none of the smoothing Unity
        /// applies.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float fixedDeltaTime { get; set; } = frameStep;
        public static float fixedTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
        /// <summary>
        /// realtimeSinceStartup follows the simulated unscaled clock here, so it moves only when
        /// frames advance, unlike Unity's wall-clock value.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeSinceLevelLoad => time - levelLoadTime;
        public static int frameCount { get; private set; }
        internal static float levelLoadTime;
        /// <summary>
        /// The clock moves a fixed 1/60 second per Advance, not by the real time a frame took as in
        /// Unity. At timeScale 0.5, each step adds about 0.0083 to time and 0.0167 to unscaledTime.
        /// </summary>
        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = frameStep;
            unscaledTime += frameStep;
            deltaTime = frameStep * timeScale;
            time += deltaTime;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>Where the game's log goes (the player's output).</summary>
        public static TextWriter Output = Console.Out;
        public static bool isDebugBuild => false;
        static void Write(string prefix, object m) { lock (Output) Output.WriteLine(prefix + (m == null ? "Null" : m.ToString())); }
        public static void Log(object m) => Write("", m);
        public static void Log(object m, Object context) => Write("", m);
        public static void LogWarning(object m) => Write("[warning] ", m);
        public static void LogWarning(object m, Object context) => Write("[warning] ", m);
        public static void LogError(object m) => Write("[error] ", m);
        public static void LogError(object m, Object context) => Write("[error] ", m);
        public static void LogException(Exception e) => Write("[exception] ", e);
        public static void LogException(Exception e, Object context) => Write("[exception] ", e);
        public static void Assert(bool condition) { if (!condition) Write("[assert] ", "Assertion failed"); }
        public static void Assert(bool condition, object m) { if (!condition) Write("[assert] ", m); }
        // Editor drawing: nothing to draw without a renderer.
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c, float duration) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 a, Vector3 d) { }
        public static void DrawRay(Vector3 a, Vector3 d, Color c) { }
        public static void DrawRay(Vector3 a, Vector3 d, Color c, float duration) { }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WindowsEditor = 7 }
    public enum SystemLanguage { English = 10, Unknown = 43 }

    public static class Application
    {
        static string dataPath = Path.GetFullPath("data");
        /// <summary>The data folder (the player's --data).</summary>
        public static string persistentDataPath { get { Directory.CreateDirectory(dataPath); return dataPath; } internal set { dataPath = Path.GetFullPath(value); } }
        public static bool isPlaying => true;
        /// <summary>
        /// platform, bundleIdentifier and version are fixed values in this stub rather than read
        /// from the build.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string bundleIdentifier => "skyscraper";
        public static string identifier => bundleIdentifier;
        public static string version => "1.0";
        [Obsolete] public static string loadedLevelName => SceneManagement.SceneManager.GetActiveScene().name;
        [Obsolete] public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
        [Obsolete] public static void LoadLevel(int index) => SceneManagement.SceneManager.LoadScene(index);
        public static bool isQuitting { get; private set; }
        public static void Quit() { isQuitting = true; Engine.Quit(); }
    }

    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = LandscapeLeft }

    public static class Screen
    {
        public static int width { get; internal set; } = 1024;
        public static int height { get; internal set; } = 768;
        public static float dpi => 132;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        public static bool fullScreen { get; set; } = true;
        /// <summary>
        /// The new size applies at once here, while Unity switches resolution only when the current
        /// frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
        /// <summary>Stand-in: the player's --size.</summary>
        public static void SetSize(int w, int h) { width = w; height = h; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        var i = line.IndexOf('=');
                        if (i > 0) values[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
                    }
                return values;
            }
        }
        /// <summary>Stand-in: forget what was read, so the next read comes from the (new) data folder.</summary>
        internal static void Reload() => values = null;
        public static void Save() => File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
        /// <summary>
        /// Each set rewrites the whole file at once, while Unity keeps changes in memory until Save
        /// or quit.
        /// </summary>
        static void Set(string k, string v) { Values[k] = v; Save(); }
        public static void SetString(string k, string v) => Set(k, v ?? "");
        public static void SetInt(string k, int v) => Set(k, v.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string k, float v) => Set(k, v.ToString("R", CultureInfo.InvariantCulture));
        public static string GetString(string k) => GetString(k, "");
        public static string GetString(string k, string d) => Values.TryGetValue(k, out var v) ? v : d;
        public static int GetInt(string k) => GetInt(k, 0);
        public static int GetInt(string k, int d) => Values.TryGetValue(k, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : d;
        public static float GetFloat(string k) => GetFloat(k, 0);
        public static float GetFloat(string k, float d) => Values.TryGetValue(k, out var v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : d;
        public static bool HasKey(string k) => Values.ContainsKey(k);
    }

    public static class Resources
    {
        static readonly Dictionary<string, Func<Object>> registry = new Dictionary<string, Func<Object>>();
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        /// <summary>Stand-in: scenes/ registers what the game loads by path (built on first load).</summary>
        public static void Register(string path, Func<Object> build) { registry[path] = build; loaded.Remove(path); }
        public static Object Load(string path)
        {
            if (loaded.TryGetValue(path, out var o) && o) return o;
            if (!registry.TryGetValue(path, out var build)) return null;
            return loaded[path] = build();
        }
        public static Object Load(string path, Type t)
        {
            var o = Load(path);
            if (o == null || t.IsInstanceOfType(o)) return o;
            return o is GameObject go && typeof(Component).IsAssignableFrom(t) ? go.GetComponent(t) : null;
        }
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static T[] LoadAll<T>(string path) where T : Object =>
            registry.Keys.Where(k => k == path || k.StartsWith(path.TrimEnd('/') + "/") || path == "").Select(k => Load(k, typeof(T))).OfType<T>().ToArray();
        public static Object[] LoadAll(string path) => LoadAll<Object>(path);
        /// <summary>
        /// Nothing is unloaded here and the operation is already complete; the loaded cache keeps
        /// every asset it has built.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; }
        internal ResourceRequest(Object asset) { this.asset = asset; Complete(); }
    }
}
