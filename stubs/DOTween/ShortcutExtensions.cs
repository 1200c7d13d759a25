// Stands in for DOTween's shortcut extensions (DO* methods on Transform, Graphic, SpriteRenderer, CanvasGroup, DOKill/DOComplete).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float e) => a + (b - a) * e;

        static Tweener V3(Transform t, float duration, bool local, Vector3 end, Func<Vector3, Vector3, float, Vector3> lerp)
        {
            if (local)
                return Tweener.Make(t, duration, () => t.localPosition, v => t.localPosition = v, end, lerp);
            return Tweener.Make(t, duration, () => t.position, v => t.position = v, end, lerp);
        }

        // Tweens one axis (0 x, 1 y) of the position; the other axes keep their current values.
        static Tweener Axis(Transform t, float duration, bool local, int axis, float end)
        {
            Func<Vector3> get = () => local ? t.localPosition : t.position;
            return Tweener.Make(t, duration, () => axis == 0 ? get().x : get().y, v =>
            {
                Vector3 p = get();
                if (axis == 0)
                    p.x = v;
                else
                    p.y = v;
                if (local)
                    t.localPosition = p;
                else
                    t.position = p;
            }, end, DOTween.Lerp);
        }

        /// <summary>
        /// In this stub the snapping argument is ignored for every move here, while in DOTween true
        /// rounds the tweened values to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) => V3(t, duration, false, endValue, Lerp);
        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false) => Axis(t, duration, false, 0, endValue);
        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false) => Axis(t, duration, false, 1, endValue);
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) => V3(t, duration, true, endValue, Lerp);
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false) => Axis(t, duration, true, 0, endValue);
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) => Axis(t, duration, true, 1, endValue);

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
            => Tweener.Make(t, duration, () => t.localScale, v => t.localScale = v, endValue, Lerp);

        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(Vector3.one * endValue, duration);

        // LocalAxisAdd turns by endValue around the local axes; Fast turns the shortest way to the rotation endValue.
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Func<Quaternion, Quaternion, float, Quaternion> turn = Nlerp;
            if (mode == RotateMode.LocalAxisAdd)
                turn = (a, b, e) => a * Quaternion.Euler(endValue * e);
            return Tweener.Make(t, duration, () => t.rotation, q => t.rotation = q, Quaternion.Euler(endValue), turn);
        }

        static Quaternion Nlerp(Quaternion a, Quaternion b, float e)
        {
            float s = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -1 : 1;
            float x = a.x + (s * b.x - a.x) * e, y = a.y + (s * b.y - a.y) * e, z = a.z + (s * b.z - a.z) * e, w = a.w + (s * b.w - a.w) * e;
            float m = (float)Math.Sqrt(x * x + y * y + z * z + w * w);
            return new Quaternion(x / m, y / m, z / m, w / m);
        }

        // Punch: the value swings around its start vibrato times, fading out, and ends back at the start.
        static Func<Vector3, Vector3, float, Vector3> Punch(Vector3 punch, int vibrato, float elasticity)
        {
            return (a, b, e) =>
            {
                float s = (float)Math.Sin(Math.PI * vibrato * e) * (1 - e);
                return e >= 1 ? a : a + punch * (s < 0 ? s * elasticity : s);
            };
        }

        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
            => Tweener.Make(t, duration, () => t.localScale, v => t.localScale = v, Vector3.zero, Punch(punch, vibrato, elasticity));

        public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false)
            => V3(t, duration, true, Vector3.zero, Punch(punch, vibrato, elasticity));

        // Jump: moves to endValue while hopping numJumps times jumpPower high.
        static Tweener Jump(Transform t, bool local, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            return V3(t, duration, local, endValue, (a, b, e) =>
                Lerp(a, b, e) + Vector3.up * (jumpPower * Math.Abs((float)Math.Sin(Math.PI * numJumps * e))));
        }

        public static Tweener DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
            => Jump(t, false, endValue, jumpPower, numJumps, duration);

        public static Tweener DOLocalJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
            => Jump(t, true, endValue, jumpPower, numJumps, duration);

        // Path: from the current position through the waypoints, straight or on a Catmull-Rom curve.
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D)
        {
            return V3(t, duration, false, Vector3.zero, (a, b, e) =>
            {
                int n = path.Length;
                if (n == 0)
                    return a;
                Func<int, Vector3> p = i => i <= 0 ? a : path[Math.Min(i, n) - 1];
                float f = Math.Max(0, Math.Min(1, e)) * n;
                int s = Math.Min((int)f, n - 1);
                float u = f - s;
                Vector3 p0 = p(s - 1), p1 = p(s), p2 = p(s + 1), p3 = p(s + 2);
                if (pathType == PathType.Linear)
                    return Lerp(p1, p2, u);
                return (p1 * 2 + (p2 - p0) * u + (p0 * 2 - p1 * 5 + p2 * 4 - p3) * (u * u) + (p1 * 3 - p0 - p2 * 3 + p3) * (u * u * u)) * 0.5f;
            });
        }

        static Tweener Fade(object target, float duration, Func<Color> get, Action<Color> set, float endValue)
        {
            return Tweener.Make(target, duration, () => get().a, a =>
            {
                Color c = get();
                c.a = a;
                set(c);
            }, endValue, DOTween.Lerp);
        }

        public static Tweener DOFade(this Graphic g, float endValue, float duration) => Fade(g, duration, () => g.color, c => g.color = c, endValue);
        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration) => Fade(r, duration, () => r.color, c => r.color = c, endValue);
        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration)
            => Tweener.Make(g, duration, () => g.alpha, a => g.alpha = a, endValue, DOTween.Lerp);

        // Kills every tween of this target (completing them first if asked); returns how many.
        public static int DOKill(this Component target, bool complete = false)
        {
            var list = DOTween.Of(target);
            foreach (var t in list)
                t.Kill(complete);
            return list.Count;
        }

        // Sends every tween of this target to its end, firing OnComplete; returns how many.
        public static int DOComplete(this Component target)
        {
            var list = DOTween.Of(target);
            foreach (var t in list)
                t.Complete();
            return list.Count;
        }
    }
}
