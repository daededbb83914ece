// Stand-in for UnityEngine.Camera (orthographic and perspective conversions between screen, viewport and world),
// AnimationCurve/Keyframe and Gradient evaluation, and UnityEngine.SceneManagement.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5;
        public float fieldOfView { get; set; } = 60;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.SolidColor;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture { get; set; }
        public float aspect { get { return aspectValue > 0 ? aspectValue : (float)pixelWidth / pixelHeight; } set { aspectValue = value; } }
        float aspectValue;
        /// <summary>
        /// pixelWidth and pixelHeight always come from Screen times rect here, even with a
        /// targetTexture, while Unity sizes a camera that renders to a texture by that texture.
        /// </summary>
        public int pixelWidth => Mathf.RoundToInt(Screen.width * rect.width);
        public int pixelHeight => Mathf.RoundToInt(Screen.height * rect.height);
        public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, pixelWidth, pixelHeight);
        Matrix4x4? worldToCamera;
        /// <summary>Unity's view matrix (camera space looks down -z); kept as set until reset, and used by the conversions.</summary>
        public Matrix4x4 worldToCameraMatrix
        {
            get { return worldToCamera ?? Matrix4x4.Scale(new Vector3(1, 1, -1)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
            set { worldToCamera = value; }
        }
        public void ResetWorldToCameraMatrix() => worldToCamera = null;
        /// <summary>
        /// Render does nothing in this stub; Unity renders the camera's view at once.
        /// </summary>
        public void Render() { }

        public static Camera main => allCameras.FirstOrDefault(c => c.CompareTag("MainCamera"));
        /// <summary>
        /// current gives the main camera here. Unity's current is the camera that is rendering at
        /// that moment, and null outside rendering.
        /// </summary>
        public static Camera current => main;
        public static Camera[] allCameras => Object.FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled).ToArray();

        // Camera space: x right, y up, z forward (the view direction).
        Vector3 ViewportToLocal(Vector3 v)
        {
            float halfH = orthographic ? orthographicSize : v.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3((v.x * 2 - 1) * halfH * aspect, (v.y * 2 - 1) * halfH, v.z);
        }
        Vector3 LocalToViewport(Vector3 l)
        {
            float halfH = orthographic ? orthographicSize : l.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            if (halfH == 0) halfH = 1e-6f;
            return new Vector3((l.x / (halfH * aspect) + 1) / 2, (l.y / halfH + 1) / 2, l.z);
        }
        // A view matrix that was set (a shifted view) places the camera; camera space looks down -z in it.
        Vector3 ToWorld(Vector3 local) => worldToCamera.HasValue ? worldToCamera.Value.inverse.MultiplyPoint(new Vector3(local.x, local.y, -local.z))
            : transform.position + transform.rotation * local;
        Vector3 ToLocal(Vector3 world)
        {
            if (!worldToCamera.HasValue) return Quaternion.Inverse(transform.rotation) * (world - transform.position);
            var l = worldToCamera.Value.MultiplyPoint(world);
            return new Vector3(l.x, l.y, -l.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v) => ToWorld(ViewportToLocal(v));
        public Vector3 WorldToViewportPoint(Vector3 w) => LocalToViewport(ToLocal(w));
        public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3((s.x - pixelRect.x) / pixelWidth, (s.y - pixelRect.y) / pixelHeight, s.z);
        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * pixelWidth + pixelRect.x, v.y * pixelHeight + pixelRect.y, v.z);
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
        public Vector3 WorldToScreenPoint(Vector3 w) => ViewportToScreenPoint(WorldToViewportPoint(w));
        public Ray ViewportPointToRay(Vector3 v)
        {
            if (orthographic) return new Ray(ToWorld(ViewportToLocal(new Vector3(v.x, v.y, nearClipPlane))), transform.forward);
            var p = ToWorld(ViewportToLocal(new Vector3(v.x, v.y, 1)));
            return new Ray(transform.position, p - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(ScreenToViewportPoint(s));
    }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
        public int length => keys.Length;
        public Keyframe this[int i] => keys[i];
        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
        /// <summary>
        /// A key at a time that already has one is added anyway, leaving two keys at that time.
        /// Unity refuses such a key and returns -1.
        /// </summary>
        public int AddKey(Keyframe k)
        {
            var l = keys.ToList(); l.Add(k); keys = l.OrderBy(x => x.time).ToArray();
            return Array.IndexOf(keys, k);
        }
        public static AnimationCurve Linear(float t0, float v0, float t1, float v1)
        {
            var s = t1 == t0 ? 0 : (v1 - v0) / (t1 - t0);
            return new AnimationCurve(new Keyframe(t0, v0, 0, s), new Keyframe(t1, v1, s, 0));
        }
        public static AnimationCurve EaseInOut(float t0, float v0, float t1, float v1) => new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1));
        /// <summary>
        /// Before the first key and after the last one, this always holds the end value. Unity
        /// instead applies the curve's preWrapMode and postWrapMode, which clamp by default.
        /// </summary>
        public float Evaluate(float t)
        {
            if (keys.Length == 0) return 0;
            if (t <= keys[0].time) return keys[0].value;
            if (t >= keys[keys.Length - 1].time) return keys[keys.Length - 1].value;
            for (int i = 0; i < keys.Length - 1; i++)
            {
                Keyframe a = keys[i], b = keys[i + 1];
                if (t > b.time) continue;
                float dt = b.time - a.time;
                if (dt <= 0) return b.value;
                float u = (t - a.time) / dt, u2 = u * u, u3 = u2 * u;
                // Cubic Hermite between the two keys with their tangents.
                return (2 * u3 - 3 * u2 + 1) * a.value + (u3 - 2 * u2 + u) * dt * a.outTangent
                     + (-2 * u3 + 3 * u2) * b.value + (u3 - u2) * dt * b.inTangent;
            }
            return keys[keys.Length - 1].value;
        }
    }

    [Serializable] public struct GradientColorKey { public Color color; public float time; public GradientColorKey(Color c, float t) { color = c; time = t; } }
    [Serializable] public struct GradientAlphaKey { public float alpha, time; public GradientAlphaKey(float a, float t) { alpha = a; time = t; } }

    [Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys { get; set; } = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
        public GradientAlphaKey[] alphaKeys { get; set; } = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };
        public Color Evaluate(float t)
        {
            var c = Pick(colorKeys.Select(k => (k.time, (Vector4)k.color)).ToArray(), t);
            var a = Pick(alphaKeys.Select(k => (k.time, new Vector4(k.alpha, 0, 0, 0))).ToArray(), t);
            return new Color(c.x, c.y, c.z, a.x);
        }
        static Vector4 Pick((float time, Vector4 v)[] keys, float t)
        {
            keys = keys.OrderBy(k => k.time).ToArray();
            if (keys.Length == 0) return Vector4.one;
            if (t <= keys[0].time) return keys[0].v;
            for (int i = 0; i < keys.Length - 1; i++)
                if (t <= keys[i + 1].time) return Vector4.Lerp(keys[i].v, keys[i + 1].v, (t - keys[i].time) / (keys[i + 1].time - keys[i].time));
            return keys[keys.Length - 1].v;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal readonly int handle;
        internal Scene(int handle) { this.handle = handle; }
        public string name => SceneManager.NameOf(handle);
        public int buildIndex => SceneManager.IndexOf(name);
        public bool isLoaded => handle != 0 && handle == SceneManager.activeHandle;
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object o) => o is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        internal static int activeHandle;
        static int nextHandle = 1;
        static string pending;
        static AsyncOperation pendingOp;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        /// <summary>Stand-in: will print a line for each scene it loads.</summary>
        public static event Action<string> Loading;

        /// <summary>Stand-in: scenes/ registers each scene's builder, in build order.</summary>
        public static void Register(string name, Action build) => scenes.Add((name, build));
        internal static string NameOf(int handle) => names.TryGetValue(handle, out var n) ? n : "";
        internal static int IndexOf(string name) => scenes.FindIndex(s => s.name == name);
        public static Scene GetActiveScene() => new Scene(activeHandle);

        public static void LoadScene(string name) => LoadScene(name, LoadSceneMode.Single);
        /// <summary>
        /// The mode is ignored. Every load here replaces the scene as in Single mode, and
        /// sceneLoaded always reports Single, while Unity's Additive keeps the scenes already
        /// loaded.
        /// </summary>
        public static void LoadScene(string name, LoadSceneMode mode)
        {
            if (IndexOf(name) < 0) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"); return; }
            pending = name;
        }
        public static void LoadScene(int index) { if (index >= 0 && index < scenes.Count) LoadScene(scenes[index].name); }
        public static AsyncOperation LoadSceneAsync(string name) => LoadSceneAsync(name, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
        {
            LoadScene(name, mode);
            return pendingOp = new AsyncOperation();
        }
        /// <summary>
        /// The index is used without a range check, so a bad index throws here, where Unity logs an
        /// error instead.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(int index) => LoadSceneAsync(scenes[index].name);

        internal static void RunPendingLoad()
        {
            if (pending == null || (pendingOp != null && !pendingOp.allowSceneActivation)) return;
            var name = pending; var op = pendingOp;
            pending = null; pendingOp = null;
            LoadNow(name);
            op?.Complete();
        }
        /// <summary>Destroys what is not kept (DontDestroyOnLoad), builds the scene, wakes it and tells sceneLoaded.</summary>
        public static void LoadNow(string name)
        {
            var i = IndexOf(name);
            if (i < 0) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"); return; }
            Loading?.Invoke(name);
            Engine.UnloadScene();
            activeHandle = nextHandle++;
            names[activeHandle] = name;
            Time.levelLoadTime = Time.time;
            var before = new HashSet<GameObject>(Engine.Roots());
            Engine.BeginBuild();
            try { scenes[i].build(); }
            finally { Engine.EndBuild(Engine.Roots().Where(g => !before.Contains(g))); }
            Engine.Broadcast("OnLevelWasLoaded", i);
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }
    }
}
