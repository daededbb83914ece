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
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        string scene = "Scene Preload", data = "data";
        int seed = 0, width = 1024, height = 768;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--data": data = args[++i]; break;
                case "--seed": seed = int.Parse(args[++i], CultureInfo.InvariantCulture); break;
                case "--size":
                    var wh = args[++i].Split('x');
                    width = int.Parse(wh[0], CultureInfo.InvariantCulture); height = int.Parse(wh[1], CultureInfo.InvariantCulture);
                    break;
                default: scene = args[i]; break;
            }
        }
        Engine.Boot(data, seed, width, height);
        Scenes.SceneRegistry.RegisterAll();
        SceneManager.Loading += name => Console.WriteLine("[scene] " + name);
        SceneManager.LoadNow(scene);
        var commands = new Commands(Console.Out);
        string line;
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
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#")) return true;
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
            case "quit": Application.Quit(); return false;
            default: output.WriteLine("[player] unknown command: " + verb); break;
        }
        return true;
    }

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    public static GameObject FindPath(string path)
    {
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
            if (c.GetType().Assembly.GetName().Name != "Assembly-CSharp") continue;
            var fields = c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)
                .Select(f => f.Name + "=" + Show(f.GetValue(c))).ToArray();
            output.WriteLine($"{pad}  <{c.GetType().Name}{(c.enabled ? "" : " disabled")}> {string.Join(", ", fields)}");
        }
        for (int i = 0; i < t.childCount; i++) Dump(t.GetChild(i), depth + 1);
    }

    static string Show(object v)
    {
        if (v is UnityEngine.Object o) return o ? o.name : "null";
        if (v == null) return "null";
        if (v is string s) return "\"" + s + "\"";
        if (v is float f) return f.ToString("0.###", CultureInfo.InvariantCulture);
        if (v is ICollection col) return "[" + col.Count + "]";
        return Convert.ToString(v, CultureInfo.InvariantCulture);
    }
}
