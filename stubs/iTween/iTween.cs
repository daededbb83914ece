// Stand-in for the iTween plug-in: Hash, ValueTo, MoveTo (along a path), DrawPath; only what src/ calls.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear }

    Hashtable args;
    bool isMove;
    float duration, elapsed;
    Vector3[] path;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(args.Length / 2);
        for (int k = 0; k + 1 < args.Length; k += 2)
            table[((string)args[k]).ToLowerInvariant()] = args[k + 1];
        return table;
    }

    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, false); }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, true); }

    public static void DrawPath(Vector3[] path, Color color) { }

    static void Launch(GameObject target, Hashtable args, bool move)
    {
        var tween = target.AddComponent<iTween>();
        tween.args = args;
        tween.isMove = move;
        tween.duration = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.path = args["path"] as Vector3[];
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        // Progress is always linear here and the easetype key is ignored, unlike iTween, which
        // eases by easeOutExpo unless told otherwise.
        float t = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
        Apply(t);
        if (t < 1f) return;
        string loop = args["looptype"] as string;
        if (loop == "loop") { elapsed = 0f; return; }
        Destroy(this);
        object done = args["oncomplete"];
        if (done is string) gameObject.SendMessage((string)done, SendMessageOptions.DontRequireReceiver);
    }

    void Apply(float t)
    {
        if (!isMove)
        {
            float from = Convert.ToSingle(args["from"]), to = Convert.ToSingle(args["to"]);
            object value = from + (to - from) * t;
            object update = args["onupdate"];
            if (update is Action<object>) ((Action<object>)update)(value);
            else if (update is string) gameObject.SendMessage((string)update, value, SendMessageOptions.DontRequireReceiver);
            return;
        }
        if (path == null || path.Length == 0) return;
        Vector3 p = PointOnPath(t);
        if (args["islocal"] is bool && (bool)args["islocal"]) transform.localPosition = p;
        else transform.position = p;
    }

    /// <summary>
    /// Walks straight segments by distance, unlike iTween, which follows a smooth curve through the
    /// points.
    /// </summary>
    Vector3 PointOnPath(float t)
    {
        float total = 0f;
        for (int k = 1; k < path.Length; k++) total += Vector3.Distance(path[k - 1], path[k]);
        float d = t * total;
        for (int k = 1; k < path.Length; k++)
        {
            float seg = Vector3.Distance(path[k - 1], path[k]);
            if (d <= seg && seg > 0f) return Vector3.Lerp(path[k - 1], path[k], d / seg);
            d -= seg;
        }
        return path[path.Length - 1];
    }
}
