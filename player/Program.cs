// The start: boots the stand-in engine, registers the scenes, loads SCENE and plays it, reading commands from
// standard input, one a line, until the input ends or `quit`.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using TouchScript;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// Reads options from the arguments, boots the engine and, for `--hints-seen`, marks the current
/// user as returning, both in saved prefs and in this run. It then registers the scenes, hooks
/// console logging of scene loads, audio clip starts and mixer snapshot transitions, and loads the
/// first scene at once. Every later line of standard input goes to one `Commands` instance, whose
/// `Run` drives the engine frame by frame.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // Defaults used when no matching argument is given.
        string scene = "Scene Preload", data = "data";
        int seed = 0, width = 1024, height = 768;
        bool hintsSeen = false;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                // Options that take a value consume the next argument by advancing `i`.
                case "--data": data = args[++i]; break;
                case "--hints-seen": hintsSeen = true; break;
                case "--seed": seed = int.Parse(args[++i], CultureInfo.InvariantCulture); break;
                case "--size":
                    var wh = args[++i].Split('x');
                    // "--size 800x600" splits at 'x' into width 800 and height 600.
                    width = int.Parse(wh[0], CultureInfo.InvariantCulture); height = int.Parse(wh[1], CultureInfo.InvariantCulture);
                    break;
                // Any argument that is not an option is taken as the scene name; the last such
                // argument wins.
                default: scene = args[i]; break;
            }
        }
        Engine.Boot(data, seed, width, height);
        if (hintsSeen) // a returning user: the first-run flag as the opening scene reads it, and as it stands in this run
        {
            PlayerPrefs.SetInt(External.DashboardCurrentUserId() + "notFirstTime", 1);
            PlayerPrefVariables.notFirstTime = 1;
        }
        Scenes.SceneRegistry.RegisterAll();
        // The log hooks are attached before `LoadNow`, so the first scene's own load and sounds
        // are printed too.
        SceneManager.Loading += name => Console.WriteLine("[scene] " + name);
        AudioSource.Started += (source, clip) => Console.WriteLine("[audio] " + clip.name);
        UnityEngine.Audio.AudioMixerSnapshot.Transitioned += s => Console.WriteLine("[audio] " + s.audioMixer.name + " -> " + s.name);
        SceneManager.LoadNow(scene);
        var commands = new Commands(Console.Out);
        string line;
        // `ReadLine` returns null when input ends, which ends the session like `quit`.
        while ((line = Console.ReadLine()) != null)
            if (!commands.Run(line)) break;
        return 0;
    }
}

/// <summary>The player's command interpreter.</summary>
public class Commands
{
    readonly TextWriter output;
    public Commands(TextWriter output) { this.output = output; }

    /// <summary>Runs one command line; false when the session should stop.</summary>
    public bool Run(string line)
    {
        // Blank lines and lines starting with '#' are skipped but keep the session going.
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#")) return true;
        // The verb is everything up to the first space. "tap Canvas/Play Button" gives verb "tap"
        // and rest "Canvas/Play Button".
        var space = line.IndexOf(' ');
        var verb = space < 0 ? line : line.Substring(0, space);
        var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        switch (verb)
        {
            case "wait": Engine.Run(F(rest)); break;
            case "scene": SceneManager.LoadScene(rest); Engine.Step(); break;
            case "pause": Engine.Pause(true); Engine.Step(); break;
            case "resume": Engine.Pause(false); Engine.Step(); break;
            case "dump": Dump(rest); break;
            // A tap is one frame down, then up, then 0.1 s of play so its effects can settle.
            case "tap": { var id = TouchInput.Begin(Point(rest)); Engine.Step(); TouchInput.End(id); Engine.Run(0.1f); break; }
            case "press": pressed = TouchInput.Begin(Point(rest)); Engine.Step(); break;
            // `pressed` is zero when no press is held, so a release without a press only steps a
            // frame.
            case "release": if (pressed > 0) TouchInput.End(pressed); pressed = 0; Engine.Step(); break;
            // The finger stays down for 1.5 simulated seconds before lifting.
            case "longpress": { var id = TouchInput.Begin(Point(rest)); Engine.Run(1.5f); TouchInput.End(id); Engine.Step(); break; }
            case "drag": Drag(rest); break;
            // `flick` takes a target and an offset "dx,dy". At 0.05 s it moves over max(2,
            // round(3)) = 3 frames.
            case "flick": { var a = Args(rest); var p = Point(a[0]); Move(new[] { p }, new[] { p + Vec(a[1]) }, 0.05f); break; }
            case "pinch":
            {
                // The two fingers start 50 px left and right of the point. A factor of 2 ends them
                // at ±100 px and 0.5 at ±25 px, over 18 frames.
                var a = Args(rest); var p = Point(a[0]); var d = new Vector2(50, 0); var f = F(a[1]);
                Move(new[] { p - d, p + d }, new[] { p - d * f, p + d * f }, 0.3f);
                break;
            }
            case "click": Click(rest); break;
            case "send": Send(rest); break;
            case "user": External.EditorTestSetCurrentUserId(rest); break;
            // Returning false stops the read loop in `Main`.
            case "quit": Application.Quit(); return false;
            default: output.WriteLine("[player] unknown command: " + verb); break;
        }
        return true;
    }

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
    static Vector2 Vec(string s) { var xy = s.Split(','); return new Vector2(F(xy[0]), F(xy[1])); }
    /// <summary>
    /// Touch id of the finger held by `press`, or 0 when none is held.
    /// </summary>
    int pressed;

    /// <summary>Splits "T1 T2 rest": a target is a path (may hold spaces, up to the next known target) or x,y.</summary>
    static string[] Args(string s)
    {
        // Words are joined greedily into the current piece. A piece is closed only when it is
        // already a target and adding the next word stops it being one. "Canvas/A 10,20 0.5"
        // yields "Canvas/A", "10,20" and "0.5", provided "Canvas/A" resolves.
        var words = s.Split(' ');
        var result = new System.Collections.Generic.List<string>();
        var current = "";
        foreach (var w in words)
        {
            var candidate = current.Length == 0 ? w : current + " " + w;
            if (current.Length > 0 && (IsTarget(current) && !IsTarget(candidate))) { result.Add(current); current = w; }
            else current = candidate;
        }
        if (current.Length > 0) result.Add(current);
        return result.ToArray();
    }
    /// <summary>
    /// `&amp;&amp;` binds tighter than `||`: the text is either comma-separated numbers or a path
    /// that resolves. "20 0.5" does not parse as one float, so "10,20 0.5" is not a target.
    /// </summary>
    static bool IsTarget(string s) => s.Contains(",") && s.Split(',').All(x => float.TryParse(x, NumberStyles.Float, CultureInfo.InvariantCulture, out _)) || FindPath(s) != null;

    /// <summary>A screen point: "x,y", or the centre of an object (its collider, else its renderer, else its position).</summary>
    public static Vector2 Point(string target)
    {
        // Text is read as "x,y" coordinates only when it has no slash and names no object.
        if (target.Contains(",") && !target.Contains("/") && FindPath(target) == null) return Vec(target);
        var go = FindPath(target) ?? throw new ArgumentException("not found: " + target);
        // A RectTransform's world position is used as the screen point as it is.
        if (go.transform is RectTransform) return go.transform.position; // UI on an overlay canvas stands in screen pixels
        var col = go.GetComponent<Collider2D>();
        var ren = go.GetComponent<Renderer>();
        // The centre of the collider is preferred while it is enabled, then the renderer's bounds,
        // then the transform.
        var world = col != null && col.enabled ? col.bounds.center : ren != null ? ren.bounds.center : go.transform.position;
        // Picks the deepest camera whose culling mask includes the object's layer, falling back to
        // the main camera.
        var cam = Camera.allCameras.OrderByDescending(c => c.depth).FirstOrDefault(c => (c.cullingMask & (1 << go.layer)) != 0) ?? Camera.main;
        return cam.WorldToScreenPoint(world);
    }

    void Drag(string rest)
    {
        var a = Args(rest);
        // An optional third argument gives the duration, with 0.5 s as the default.
        var seconds = a.Length > 2 ? F(a[2]) : 0.5f;
        // Looks up the hierarchy from the source object for a drag handler. A match is driven with
        // UI drag events; otherwise a simulated touch moves.
        var ui = ExecuteEvents.GetEventHandler<IDragHandler>(FindPath(a[0]));
        if (ui != null) DragUI(ui, Point(a[0]), Point(a[1]), seconds);
        else Move(new[] { Point(a[0]) }, new[] { Point(a[1]) }, seconds);
    }

    /// <summary>A drag on UI (a path under a canvas): the pointer's moves go to the drag handler over simulated frames.</summary>
    static void DragUI(GameObject handler, Vector2 from, Vector2 to, float seconds)
    {
        // At 60 frames a second with a floor of 2 frames, 0.5 s gives 30 frames, each carrying a
        // 1/30 share of the total delta.
        var frames = Math.Max(2, (int)Math.Round(seconds * 60));
        for (int f = 1; f <= frames; f++)
        {
            // Only drag events are sent, with no begin-drag or end-drag events around them.
            ExecuteEvents.Execute(handler, new PointerEventData(EventSystem.current) { delta = (to - from) / frames }, ExecuteEvents.dragHandler);
            Engine.Step();
        }
        Engine.Run(0.1f);
    }

    /// <summary>Fingers down at the starts, moved over simulated frames to the ends, then lifted.</summary>
    static void Move(Vector2[] from, Vector2[] to, float seconds)
    {
        // All fingers go down in one frame before any of them moves.
        var ids = from.Select(p => TouchInput.Begin(p)).ToArray();
        Engine.Step();
        var frames = Math.Max(2, (int)Math.Round(seconds * 60));
        for (int f = 1; f <= frames; f++)
        {
            // The fraction f/frames reaches exactly 1 on the last frame, so each finger ends on
            // its target point.
            for (int i = 0; i < ids.Length; i++) TouchInput.Move(ids[i], Vector2.Lerp(from[i], to[i], (float)f / frames));
            Engine.Step();
        }
        foreach (var id in ids) TouchInput.End(id);
        Engine.Run(0.1f);
    }

    void Click(string path)
    {
        var go = FindPath(path);
        if (go == null) { output.WriteLine("[player] not found: " + path); return; }
        var data = new PointerEventData(EventSystem.current);
        // A pointer-down then a click go to the object itself, with no pointer-up, and one frame
        // follows.
        ExecuteEvents.Execute(go, data, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(go, data, ExecuteEvents.pointerClickHandler);
        Engine.Step();
    }

    /// <summary>A host's message by name: "PATH METHOD [ARG]", the path being the shortest run of words that names an object.</summary>
    void Send(string rest)
    {
        // Prefixes of growing length are tried. "Main Camera/Home Button raiseEvent" fails at
        // "Main" and "Main Camera/Home", then matches on three words, leaving method "raiseEvent"
        // and an empty string argument.
        var words = rest.Split(' ');
        for (int k = 1; k < words.Length; k++)
        {
            var go = FindPath(string.Join(" ", words.Take(k)));
            if (go == null) continue;
            // The argument is always passed as a string: the remaining words joined, or empty.
            go.SendMessage(words[k], string.Join(" ", words.Skip(k + 1)));
            Engine.Step();
            return;
        }
        output.WriteLine("[player] not found: " + rest);
    }

    public static GameObject FindPath(string path)
    {
        // The path is split once: the first part names a root, and the rest is looked up under it
        // with `Transform.Find`. Roots with the same name are tried in turn.
        var parts = path.Trim('/').Split(new[] { '/' }, 2);
        foreach (var root in Engine.Roots())
            if (root.name == parts[0])
            {
                var t = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
                if (t != null) return t.gameObject;
            }
        return null;
    }

    void Dump(string path)
    {
        // With no path given, every root is dumped.
        if (path.Length == 0) { foreach (var r in Engine.Roots()) Dump(r.transform, 0); return; }
        var go = FindPath(path);
        if (go == null) output.WriteLine("[player] not found: " + path);
        else Dump(go.transform, 0);
    }

    void Dump(Transform t, int depth)
    {
        var pad = new string(' ', depth * 2);
        var p = t.position;
        output.WriteLine($"{pad}{t.name} [{(t.gameObject.activeSelf ? "active" : "inactive")}] pos=({p.x:0.##}, {p.y:0.##}, {p.z:0.##})");
        foreach (var c in t.GetComponents<MonoBehaviour>())
        {
            // Only components from the game assembly, plus SysFontText, are listed, each with its
            // public instance fields.
            if (c.GetType().Assembly.GetName().Name != "Assembly-CSharp" && !(c is SysFontText)) continue;
            var fields = c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)
                .Select(f => f.Name + "=" + Show(f.GetValue(c))).ToArray();
            output.WriteLine($"{pad}  <{c.GetType().Name}{(c.enabled ? "" : " disabled")}> {string.Join(", ", fields)}");
        }
        var text = t.GetComponent<TextMesh>();
        if (text != null) output.WriteLine($"{pad}  <TextMesh> text={Show(text.text)}, color={text.color}");
        // What the engine shows of the sky and its life: a camera's background, a mesh's own colours, particles.
        foreach (var c in t.GetComponents<Component>())
        {
            var shown = c is Camera cam ? "background=" + cam.backgroundColor
                : c is MeshFilter mf && mf.sharedMesh != null && mf.sharedMesh.colors.Length > 0 ? "colors=" + string.Join(" ", mf.sharedMesh.colors.Distinct())
                : c is ParticleSystem ps ? (ps.isPlaying ? "playing" : "stopped") : null;
            if (shown != null) output.WriteLine($"{pad}  <{c.GetType().Name}> {shown}");
        }
        // Children are dumped recursively, indented two more spaces per level.
        for (int i = 0; i < t.childCount; i++) Dump(t.GetChild(i), depth + 1);
    }

    static string Show(object v)
    {
        // Unity objects are tested with their bool conversion, so destroyed ones print as "null"
        // just like real nulls.
        if (v is UnityEngine.Object o) return o ? o.name : "null";
        if (v == null) return "null";
        if (v is string s) return "\"" + s + "\"";
        if (v is float f) return f.ToString("0.###", CultureInfo.InvariantCulture);
        // Collections show only their element count.
        if (v is ICollection col) return "[" + col.Count + "]";
        return Convert.ToString(v, CultureInfo.InvariantCulture);
    }
}
