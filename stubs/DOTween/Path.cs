// Stand-in for DOTween's path plug-in and its options (DG.Tweening.Plugins, .Options): the line DOPath moves along.
using System;
using System.Collections.Generic;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Full3D }
}

namespace DG.Tweening.Plugins.Options
{
    public struct PathOptions
    {
        public PathType pathType;
        public PathMode mode;
        public int resolution;
    }
}

namespace DG.Tweening.Plugins
{
    public static class PathPlugin
    {
        // The path starts at the current position and runs through the waypoints; curves are sampled `resolution` times a segment.
        internal static Vector3[] Build(Vector3 start, Vector3[] waypoints, PathOptions options, out float[] lengths)
        {
            var wp = new List<Vector3> { start };
            wp.AddRange(waypoints);
            var pts = new List<Vector3> { start };
            int res = Math.Max(1, options.resolution);
            for (int i = 0; i + 1 < wp.Count; i++)
            {
                if (options.pathType == PathType.Linear) { pts.Add(wp[i + 1]); continue; }
                Vector3 p0 = wp[Math.Max(i - 1, 0)], p1 = wp[i], p2 = wp[i + 1], p3 = wp[Math.Min(i + 2, wp.Count - 1)];
                for (int j = 1; j <= res; j++)
                {
                    float u = (float)j / res, u2 = u * u, u3 = u2 * u;
                    pts.Add(0.5f * (2 * p1 + (p2 - p0) * u + (2 * p0 - 5 * p1 + 4 * p2 - p3) * u2 + (3 * p1 - p0 - 3 * p2 + p3) * u3));
                }
            }
            lengths = new float[pts.Count];
            for (int i = 1; i < pts.Count; i++) lengths[i] = lengths[i - 1] + Vector3.Distance(pts[i - 1], pts[i]);
            return pts.ToArray();
        }

        // The point at fraction f of the path's length (constant speed).
        internal static Vector3 At(Vector3[] pts, float[] lengths, float f)
        {
            float d = Mathf.Clamp01(f) * lengths[lengths.Length - 1];
            for (int i = 1; i < pts.Length; i++)
                if (d <= lengths[i])
                {
                    float seg = lengths[i] - lengths[i - 1];
                    return seg > 0 ? Vector3.LerpUnclamped(pts[i - 1], pts[i], (d - lengths[i - 1]) / seg) : pts[i];
                }
            return pts[pts.Length - 1];
        }
    }
}
