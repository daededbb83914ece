// Stand-in for DOTween's shortcut extensions on Unity types (DG.Tweening): only what src/ calls.
using System;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Vector3 Snap(Vector3 v, bool snapping) => snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
        static Vector3 With(Vector3 v, int axis, float value, bool snapping) { v[axis] = snapping ? Mathf.Round(value) : value; return v; }

        static Tweener Move(Transform t, bool local, Vector3 end, float duration, bool snapping) =>
            TweenManager.To(t, () => local ? t.localPosition : t.position,
                v => { if (local) t.localPosition = Snap(v, snapping); else t.position = Snap(v, snapping); }, end, duration, Vector3.LerpUnclamped);

        static Tweener MoveAxis(Transform t, bool local, int axis, float end, float duration, bool snapping) =>
            TweenManager.To(t, () => (local ? t.localPosition : t.position)[axis],
                x => { if (local) t.localPosition = With(t.localPosition, axis, x, snapping); else t.position = With(t.position, axis, x, snapping); },
                end, duration, Mathf.LerpUnclamped);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) => Move(target, false, endValue, duration, snapping);
        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false) => MoveAxis(target, false, 0, endValue, duration, snapping);
        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) => MoveAxis(target, false, 1, endValue, duration, snapping);
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) => Move(target, true, endValue, duration, snapping);
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) => MoveAxis(target, true, 0, endValue, duration, snapping);
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) => MoveAxis(target, true, 1, endValue, duration, snapping);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            TweenManager.To(target, () => target.localScale, v => target.localScale = v, endValue, duration, Vector3.LerpUnclamped);
        public static Tweener DOScale(this Transform target, float endValue, float duration) => target.DOScale(Vector3.one * endValue, duration);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) => Rotate(target, false, endValue, duration, mode);
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) => Rotate(target, true, endValue, duration, mode);

        // Fast takes the short way on each Euler axis; FastBeyond360 goes the full difference; the Add modes turn by endValue.
        static Tweener Rotate(Transform t, bool local, Vector3 end, float duration, RotateMode mode)
        {
            Quaternion start = default;
            Vector3 from = default, change = default;
            return TweenManager.Add(new Tweener(t, duration, () =>
            {
                start = local ? t.localRotation : t.rotation;
                from = start.eulerAngles;
                change = mode == RotateMode.WorldAxisAdd || mode == RotateMode.LocalAxisAdd ? end : end - from;
                if (mode == RotateMode.Fast) for (int i = 0; i < 3; i++) change[i] = ShortAngle(change[i]);
            }, f =>
            {
                var q = mode == RotateMode.LocalAxisAdd ? start * Quaternion.Euler(change * f)
                      : mode == RotateMode.WorldAxisAdd ? Quaternion.Euler(change * f) * start
                      : Quaternion.Euler(from + change * f);
                if (local) t.localRotation = q; else t.rotation = q;
            }));
        }

        static float ShortAngle(float a)
        {
            a %= 360;
            return a > 180 ? a - 360 : a < -180 ? a + 360 : a;
        }

        // Shakes the scale towards punch and back, vibrato times a second, dying out; elasticity scales the swings past the start.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            Vector3 start = default;
            float oscillations = Math.Max(1f, vibrato * duration);
            return TweenManager.Add(new Tweener(target, duration, () => start = target.localScale, f =>
            {
                // This is a damped sine wave, with (1 - f) fading each swing out to zero at the
                // end. DOTween builds its punch from a series of waypoints instead, so the exact
                // shape of the motion differs.
                float w = f >= 1 ? 0 : (float)Math.Sin(2 * Math.PI * oscillations * f) * (1 - f);
                if (w < 0) w *= Mathf.Clamp01(elasticity);
                target.localScale = start + punch * w;
            }));
        }

        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            var options = new PathOptions { pathType = pathType, mode = pathMode, resolution = resolution };
            Vector3[] points = null;
            float[] lengths = null;
            return TweenManager.Add(new Tweener(target, duration,
                () => points = PathPlugin.Build(target.position, path, options, out lengths),
                f => target.position = PathPlugin.At(points, lengths, f)));
        }

        // Blendable: each update adds only the change since the last one, so several can move one transform together.
        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration) => MoveBy(target, false, byValue, duration);
        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration) => MoveBy(target, true, byValue, duration);

        static Tweener MoveBy(Transform t, bool local, Vector3 by, float duration)
        {
            Vector3 done = Vector3.zero;
            return TweenManager.Add(new Tweener(t, duration, () => done = Vector3.zero, f =>
            {
                Vector3 now = by * f, delta = now - done;
                done = now;
                if (local) t.localPosition += delta; else t.position += delta;
            }));
        }

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration) =>
            TweenManager.To(target, () => target.orthographicSize, x => target.orthographicSize = x, endValue, duration, Mathf.LerpUnclamped);
        public static Tweener DOColor(this Camera target, Color endValue, float duration) =>
            TweenManager.To(target, () => target.backgroundColor, c => target.backgroundColor = c, endValue, duration, Color.LerpUnclamped);
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration) =>
            TweenManager.To(target, () => target.color, c => target.color = c, endValue, duration, Color.LerpUnclamped);

        // Kills the tweens whose target (or id) is this component.
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
