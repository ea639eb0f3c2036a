// Stand-in for the DOTween plug-in (DG.Tweening): tweens and sequences advanced once a frame through EngineHost.TweenTick.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public enum LoopType { Restart, Yoyo }
    /// <summary>
    /// Only two of DOTween's many ease types exist in this stub.
    /// </summary>
    public enum Ease { Linear, OutQuad }

    public static class DOTween
    {
        internal static readonly List<Tween> running = new List<Tween>();

        public static Sequence Sequence() => Add(new Sequence());

        internal static T Add<T>(T t) where T : Tween
        {
            EngineHost.TweenTick = Tick;
            running.Add(t);
            return t;
        }

        // Once a frame with the scaled delta.
        static void Tick(float dt)
        {
            foreach (Tween t in running.ToArray())
            {
                if (!t.active) continue;
                if (t.Dead) { t.Kill(); continue; }
                t.elapsed += dt;
                bool done = t.elapsed >= t.Full;
                t.Goto(done ? t.Full : t.elapsed);
                if (done) t.Kill();
            }
        }

        internal static float Eval(Ease e, float x)
        {
            switch (e)
            {
                case Ease.OutQuad: return x * (2 - x);
                default: return x;
            }
        }
    }

    public abstract class Tween
    {
        internal Object target;
        internal float duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool started;
        internal bool active = true;

        internal float Full => loops < 0 ? float.PositiveInfinity : duration * loops;
        internal virtual bool Dead => target is not null && target == null;
        internal abstract void Evaluate(float f);

        internal void Goto(float t)
        {
            started = true;
            int loop = 0;
            float f = 1;
            if (duration > 0)
            {
                loop = (int)(t / duration);
                f = t / duration - loop;
                if (loops >= 0 && loop >= loops) { loop = loops - 1; f = 1; }
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) f = 1 - f;
            Evaluate(f);
        }

        /// <summary>
        /// Kill here takes no complete flag, so it never moves the target to its end value, unlike
        /// DOTween's Kill(complete), which does when complete is true.
        /// </summary>
        public void Kill()
        {
            if (!active) return;
            active = false;
            DOTween.running.Remove(this);
        }
    }

    public class Tweener : Tween
    {
        readonly Func<Action<float>> setup;
        Action<float> apply;

        internal Tweener(Object target, float duration, Func<Action<float>> setup)
        {
            this.target = target; this.duration = duration; this.setup = setup;
        }

        // The start value is taken when the tween first plays.
        internal override void Evaluate(float f)
        {
            apply ??= setup();
            apply(DOTween.Eval(ease, f));
        }
    }

    public class Sequence : Tween
    {
        class Item { public float at; public Tween tween; }
        readonly List<Item> items = new List<Item>();
        float lastAt, lastLt;

        internal Sequence() { ease = Ease.Linear; }

        internal override bool Dead => items.Any(i => i.tween.Dead);

        public Sequence Insert(float at, Tween t)
        {
            DOTween.running.Remove(t);
            if (t.loops < 0) t.loops = 1;
            items.Add(new Item { at = at, tween = t });
            lastAt = at;
            duration = Math.Max(duration, at + t.Full);
            return this;
        }

        public Sequence Append(Tween t) => Insert(duration, t);
        public Sequence Join(Tween t) => Insert(lastAt, t);

        internal override void Evaluate(float f)
        {
            float lt = DOTween.Eval(ease, f) * duration;
            // Played backwards (a yoyo's way back), the children are applied last to first, as DOTween does.
            IEnumerable<Item> order = lt < lastLt ? Enumerable.Reverse(items.ToArray()) : items.ToArray();
            lastLt = lt;
            foreach (Item i in order)
            {
                if (lt >= i.at || i.tween.started)
                {
                    float ct = Mathf.Clamp(lt - i.at, 0, i.tween.Full);
                    i.tween.Goto(ct);
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(Object target, float d, Func<Action<float>> setup) => DOTween.Add(new Tweener(target, d, setup));

        static Tweener Float(Object target, float d, Func<float> get, Action<float> set, float end, bool snap) =>
            To(target, d, () => { float a = get(); return p => { float v = Mathf.LerpUnclamped(a, end, p); set(snap ? Mathf.Round(v) : v); }; });

        static Tweener Vector(Object target, float d, Func<Vector3> get, Action<Vector3> set, Vector3 end) =>
            To(target, d, () =>
            {
                Vector3 a = get();
                return p => set(Vector3.LerpUnclamped(a, end, p));
            });

        static Tweener Axis(Transform t, int i, float end, float d, bool snap) =>
            Float(t, d, () => t.localPosition[i], v => { Vector3 p = t.localPosition; p[i] = v; t.localPosition = p; }, end, snap);

        public static Tweener DOScale(this Transform t, Vector3 end, float d) =>
            Vector(t, d, () => t.localScale, v => t.localScale = v, end);
        public static Tweener DOScale(this Transform t, float end, float d) => t.DOScale(Vector3.one * end, d);
        public static Tweener DOLocalMove(this Transform t, Vector3 end, float d) =>
            Vector(t, d, () => t.localPosition, v => t.localPosition = v, end);
        public static Tweener DOLocalMoveX(this Transform t, float end, float d, bool snapping = false) => Axis(t, 0, end, d, snapping);
        public static Tweener DOLocalMoveY(this Transform t, float end, float d) => Axis(t, 1, end, d, false);

        public static Tweener DOFade(this Graphic g, float end, float d) =>
            Float(g, d, () => g.color.a, a => { Color c = g.color; c.a = a; g.color = c; }, end, false);
    }
}
