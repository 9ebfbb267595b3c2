// Stand-in for DOTween (DG.Tweening): the DOTween entry class, the frame runner and the shortcut extensions.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();

        public static Tweener To(Func<int> getter, Action<int> setter, int endValue, float duration) =>
            new ValueTweener<int>(null, getter, setter, endValue, duration, (s, e, t) => (int)Math.Round(s + (e - s) * (double)t));
    }

    // The hidden object whose Update advances every tween on the engine's frame clock.
    internal class TweenRunner : MonoBehaviour
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static TweenRunner runner;

        internal static void Add(Tween t)
        {
            if (runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                go.hideFlags = HideFlags.HideAndDontSave;
                DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }
            tweens.Add(t);
        }

        internal static int Kill(object target, bool complete)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
                if (!t.killed && !t.nested && t.target == target) { t.Kill(complete); n++; }
            return n;
        }

        void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed || t.nested || !t.playing || t.createdFrame == Time.frameCount) continue;
                if (t.TargetGone()) { t.killed = true; continue; }
                try { t.Advance(t.independent ? Time.unscaledDeltaTime : Time.deltaTime); }
                catch (Exception e) { Debug.LogError(e); t.killed = true; }
            }
            tweens.RemoveAll(t => t.killed || t.nested);
        }
    }

    public static class ShortcutExtensions
    {
        static readonly Func<float, float, float, float> F = (s, e, t) => s + (e - s) * t;
        static readonly Func<Vector2, Vector2, float, Vector2> V2 = (s, e, t) => s + (e - s) * t;
        static readonly Func<Vector3, Vector3, float, Vector3> V3 = (s, e, t) => s + (e - s) * t;
        static readonly Func<Color, Color, float, Color> C = (s, e, t) =>
            new Color(s.r + (e.r - s.r) * t, s.g + (e.g - s.g) * t, s.b + (e.b - s.b) * t, s.a + (e.a - s.a) * t);

        static Tweener To<T>(object target, Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp) =>
            new ValueTweener<T>(target, getter, setter, endValue, duration, lerp);

        static float Angle(float a) => a - 360f * (float)Math.Round(a / 360f);

        // Shakes around the start value through vibrato points a second, the strength fading to nothing.
        static Tweener Shake(Transform target, Func<Vector3> getter, Action<Vector3> setter, float duration, float strength, int vibrato)
        {
            int n = Math.Max(1, (int)(vibrato * duration));
            Vector3[] points = new Vector3[n + 2];
            for (int i = 1; i <= n; i++)
            {
                float s = strength * (1 - (i - 1f) / n);
                points[i] = new Vector3(UnityEngine.Random.Range(-s, s), UnityEngine.Random.Range(-s, s), UnityEngine.Random.Range(-s, s));
            }
            return To(target, getter, setter, Vector3.zero, duration, (s, e, t) =>
            {
                float f = t * (n + 1);
                int i = Math.Min((int)f, n);
                return s + points[i] + (points[i + 1] - points[i]) * (f - i);
            }).SetEase(Ease.Linear);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            To(target, () => target.position, v => target.position = v, endValue, duration, V3);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            To(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, V3);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
            To(target, () => target.localPosition.y, y => { Vector3 p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration, F);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            To(target, () => target.localScale, v => target.localScale = v, endValue, duration, V3);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        // Turns the world rotation by the shortest way on each axis.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration) =>
            To(target, () => target.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, duration,
                (s, e, t) => s + new Vector3(Angle(e.x - s.x), Angle(e.y - s.y), Angle(e.z - s.z)) * t);

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration) =>
            To(target, () => target.rotation, q => target.rotation = q, endValue, duration, Quaternion.Lerp);

        public static Tweener DOShakeScale(this Transform target, float duration, float strength, int vibrato) =>
            Shake(target, () => target.localScale, v => target.localScale = v, duration, strength, vibrato);

        public static Tweener DOShakeRotation(this Transform target, float duration, float strength, int vibrato, float randomness) =>
            Shake(target, () => target.localEulerAngles, v => target.localEulerAngles = v, duration, strength, vibrato);

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) =>
            To(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, V2);

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration) =>
            To(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, V2);

        public static Tweener DOColor(this Graphic target, Color endValue, float duration) =>
            To(target, () => target.color, c => target.color = c, endValue, duration, C);

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            To(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration, F);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            To(target, () => target.alpha, a => target.alpha = a, endValue, duration, F);

        public static Tweener DOFade(this AudioSource target, float endValue, float duration) =>
            To(target, () => target.volume, v => target.volume = v, endValue, duration, F);

        public static Tweener DOValue(this Slider target, float endValue, float duration) =>
            To(target, () => target.value, v => target.value = v, endValue, duration, F);

        public static int DOKill(this Component target, bool complete = false) => TweenRunner.Kill(target, complete);
    }
}
