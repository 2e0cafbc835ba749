// Stand-in for DOTween (DG.Tweening): the shortcut extensions the game calls (Transform, SpriteRenderer, Image, ScrollRect).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum RotateMode { FastBeyond360 }

    public enum PathType { CatmullRom }

    public enum PathMode { Sidescroller2D }

    public static class ShortcutExtensions
    {
        private static readonly Func<float, float, float, float> LerpFloat = (a, b, t) => a + (b - a) * t;
        private static readonly Func<Vector3, Vector3, float, Vector3> LerpVector = (a, b, t) => a + (b - a) * t;

        // A tween of zero length takes its end value at once; its callbacks run on the next frame.
        private static Tweener Make<T>(object target, Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> evaluate)
        {
            var tween = new ValueTweener<T>(target, getter, setter, endValue, duration, evaluate);
            if (duration <= 0f)
            {
                tween.Capture();
                tween.Render(0f);
            }
            return DOTween.Register<Tweener>(tween);
        }

        private static Tweener Make(object target, Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return Make(target, getter, setter, endValue, duration, LerpFloat);
        }

        private static Tweener Make(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            return Make(target, getter, setter, endValue, duration, LerpVector);
        }

        // ----- Transform -----

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return Make(target, () => target.position.x, v => target.position = new Vector3(v, target.position.y, target.position.z), endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Make(target, () => target.position.y, v => target.position = new Vector3(target.position.x, v, target.position.z), endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Make(target, () => target.localPosition.y, v => target.localPosition = new Vector3(target.localPosition.x, v, target.localPosition.z), endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>
        /// Shakes the scale by punch, vibrato times, dying away; it ends at the scale it started from.
        /// elasticity (0..1) sets how far each swing goes back past the start.
        /// </summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            var swings = Math.Max(vibrato, 1);
            return Make(target, () => target.localScale, v => target.localScale = v, punch, duration, (start, amount, t) =>
            {
                if (t >= 1f)
                    return start;
                var wave = (float)Math.Sin(t * swings * Math.PI);
                if (wave < 0f)
                    wave *= Mathf.Clamp01(elasticity);
                return start + amount * (wave * (1f - t));
            });
        }

        /// <summary>Turns the local Euler angles to endValue without wrapping (the only mode the game uses).</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.FastBeyond360)
        {
            return Make(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration);
        }

        /// <summary>Moves along a Catmull-Rom curve from the current position through the way points.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.CatmullRom, PathMode pathMode = PathMode.Sidescroller2D, int resolution = 10)
        {
            // pathType, pathMode and resolution are ignored in this stub. The curve is always
            // Catmull-Rom, evaluated straight from the way points, whereas DOTween uses resolution
            // to decide how finely it samples the path.
            var end = path.Length > 0 ? path[path.Length - 1] : target.position;
            return Make(target, () => target.position, v => target.position = v, end, duration, (start, last, t) =>
            {
                var points = new Vector3[path.Length + 1];
                points[0] = start;
                Array.Copy(path, 0, points, 1, path.Length);
                return CatmullRom(points, t);
            });
        }

        private static Vector3 CatmullRom(Vector3[] points, float t)
        {
            var segments = points.Length - 1;
            if (segments <= 0)
                return points[0];
            if (t <= 0f)
                return points[0];
            if (t >= 1f)
                return points[segments];
            var scaled = t * segments;
            var index = Math.Min((int)scaled, segments - 1);
            var u = scaled - index;
            var p0 = points[Math.Max(index - 1, 0)];
            var p1 = points[index];
            var p2 = points[index + 1];
            var p3 = points[Math.Min(index + 2, segments)];
            return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u)
                           + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
        }

        /// <summary>Kills the tweens of this target (the game always passes complete = false).</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            // complete is ignored in this stub, so tweens are always killed where they stand. In
            // DOTween, DOKill(true) first sends each tween to its end value.
            return DOTween.KillTarget(target);
        }

        // ----- renderers and UI -----

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Make(target, () => target.color.a, a => target.color = WithAlpha(target.color, a), endValue, duration);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Make(target, () => target.color.a, a => target.color = WithAlpha(target.color, a), endValue, duration);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return Make(target, () => target.fillAmount, v => target.fillAmount = v, Mathf.Clamp01(endValue), duration);
        }

        public static Tweener DOHorizontalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false)
        {
            // snapping is ignored in this stub; in DOTween, true rounds the tweened values to
            // whole numbers.
            return Make(target, () => target.horizontalNormalizedPosition, v => target.horizontalNormalizedPosition = v, endValue, duration);
        }

        public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false)
        {
            // snapping is ignored here too, unlike in DOTween.
            return Make(target, () => target.verticalNormalizedPosition, v => target.verticalNormalizedPosition = v, endValue, duration);
        }

        private static Color WithAlpha(Color color, float alpha)
        {
            color.a = alpha;
            return color;
        }
    }
}
