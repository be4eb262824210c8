// Plain stand-in for DOTween (DG.Tweening): a tween moves its value from the current one to the target over its duration
// on scaled time, then calls OnComplete / onComplete; loops and yoyo repeat.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { Linear, OutQuad, OutCubic, OutBack }
    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        public TweenCallback onComplete;
        internal UnityEngine.Object target;
        internal float duration, elapsed;
        internal int loops = 1, loopsDone;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool killed, forward = true;
        internal abstract void Apply(float eased);

        internal static float Evaluate(Ease e, float t)
        {
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.OutQuad: return t * (2 - t);
                case Ease.OutCubic: { float u = t - 1; return u * u * u + 1; }
                case Ease.OutBack: { const float s = 1.70158f; float u = t - 1; return u * u * ((s + 1) * u + s) + 1; }
                default: return t;
            }
        }

        /// <summary>Advances the tween; false once it has finished or was killed.</summary>
        internal bool Advance(float dt)
        {
            if (killed) return false;
            if (target is object && target == null) { killed = true; return false; }
            elapsed += dt;
            while (true)
            {
                float t = duration <= 0 ? 1f : Mathf.Clamp01(elapsed / duration);
                Apply(Evaluate(ease, forward ? t : 1 - t));
                if (t < 1f) return true;
                loopsDone++;
                if (loops >= 0 && loopsDone >= loops)
                {
                    killed = true;
                    onComplete?.Invoke();
                    return false;
                }
                elapsed -= duration;
                if (loopType == LoopType.Yoyo) forward = !forward;
                if (duration <= 0) return true;
            }
        }
    }

    public class Tweener : Tween
    {
        readonly Action<float> apply;
        internal Tweener(UnityEngine.Object target, float duration, Action<float> apply)
        {
            this.target = target; this.duration = duration; this.apply = apply;
            DOTween.Add(this);
        }
        internal override void Apply(float eased) => apply(eased);
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static bool hooked;
        internal static void Add(Tween t)
        {
            if (!hooked)
            {
                hooked = true;
                Hook();
                PlayerLoop.ResetHooks += () => { tweens.Clear(); Hook(); };
            }
            tweens.Add(t);
        }
        static void Hook() => PlayerLoop.tickers.Add(dt => { foreach (Tween t in tweens.ToArray()) if (!t.Advance(dt)) tweens.Remove(t); });
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType type) where T : Tween { t.loops = loops == 0 ? 1 : loops; t.loopType = type; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener V3(UnityEngine.Object target, Vector3 from, Vector3 to, float d, Action<Vector3> set) =>
            new Tweener(target, d, e => set(Vector3.LerpUnclamped(from, to, e)));
        static Tweener F(UnityEngine.Object target, float from, float to, float d, Action<float> set) =>
            new Tweener(target, d, e => set(from + (to - from) * e));

        /// <summary>
        /// The snapping argument is ignored here and in every other shortcut that takes it; in
        /// DOTween, true rounds each tweened value to a whole number.
        /// </summary>
        public static Tweener DOMove(this UnityEngine.Transform t, Vector3 to, float d, bool snapping = false) => V3(t, t.position, to, d, v => t.position = v);
        public static Tweener DOMoveX(this UnityEngine.Transform t, float to, float d, bool snapping = false) => F(t, t.position.x, to, d, v => { Vector3 p = t.position; p.x = v; t.position = p; });
        public static Tweener DOLocalMove(this UnityEngine.Transform t, Vector3 to, float d, bool snapping = false) => V3(t, t.localPosition, to, d, v => t.localPosition = v);
        public static Tweener DOLocalMoveX(this UnityEngine.Transform t, float to, float d, bool snapping = false) => F(t, t.localPosition.x, to, d, v => { Vector3 p = t.localPosition; p.x = v; t.localPosition = p; });
        public static Tweener DOLocalMoveY(this UnityEngine.Transform t, float to, float d, bool snapping = false) => F(t, t.localPosition.y, to, d, v => { Vector3 p = t.localPosition; p.y = v; t.localPosition = p; });
        public static Tweener DOScale(this UnityEngine.Transform t, Vector3 to, float d) => V3(t, t.localScale, to, d, v => t.localScale = v);
        public static Tweener DOScale(this UnityEngine.Transform t, float to, float d) => t.DOScale(new Vector3(to, to, to), d);
        public static Tweener DORotate(this UnityEngine.Transform t, Vector3 to, float d)
        {
            Vector3 from = t.eulerAngles;
            return V3(t, from, Nearest(from, to), d, v => t.eulerAngles = v);
        }
        public static Tweener DOLocalRotate(this UnityEngine.Transform t, Vector3 to, float d)
        {
            Vector3 from = t.localEulerAngles;
            return V3(t, from, Nearest(from, to), d, v => t.localEulerAngles = v);
        }
        static Vector3 Nearest(Vector3 from, Vector3 to)
        {
            float N(float a, float b) { float diff = (b - a) % 360f; if (diff > 180f) diff -= 360f; if (diff < -180f) diff += 360f; return a + diff; }
            return new Vector3(N(from.x, to.x), N(from.y, to.y), N(from.z, to.z));
        }
        /// <summary>Shakes the scale by punch, vibrato times, fading out, and ends where it began.</summary>
        public static Tweener DOPunchScale(this UnityEngine.Transform t, Vector3 punch, float d, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 start = t.localScale;
            // elasticity is ignored in this stub. In DOTween it sets how far the punch swings back
            // past the starting scale: 0 keeps the shake between the punch and the start.
            Tweener tw = new Tweener(t, d, e => t.localScale = start + punch * (Mathf.Sin(e * Mathf.PI * vibrato) * (1 - e)));
            tw.ease = Ease.Linear;
            return tw;
        }
        public static Tweener DOAnchorPosX(this RectTransform t, float to, float d, bool snapping = false) => F(t, t.anchoredPosition.x, to, d, v => t.anchoredPosition = new Vector2(v, t.anchoredPosition.y));
        public static Tweener DOAnchorPosY(this RectTransform t, float to, float d, bool snapping = false) => F(t, t.anchoredPosition.y, to, d, v => t.anchoredPosition = new Vector2(t.anchoredPosition.x, v));
        public static Tweener DOOrthoSize(this Camera c, float to, float d) => F(c, c.orthographicSize, to, d, v => c.orthographicSize = v);
        public static Tweener DOFade(this Material m, float to, float d) => F(m, m.color.a, to, d, v => { Color c = m.color; c.a = v; m.color = c; });
        public static Tweener DOFade(this Graphic g, float to, float d) => F(g, g.color.a, to, d, v => g.color = new Color(g.color.r, g.color.g, g.color.b, v));
        public static Tweener DOFade(this SpriteRenderer s, float to, float d) => F(s, s.color.a, to, d, v => s.color = new Color(s.color.r, s.color.g, s.color.b, v));
    }
}
