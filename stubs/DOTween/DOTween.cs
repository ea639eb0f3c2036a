// Stand-in for the DOTween plug-in (DG.Tweening): tweens and sequences advanced once a frame through EngineHost.TweenTick.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum Ease { Linear, InQuad, OutQuad, InOutQuad, InOutSine, OutBack }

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

        // Once a frame with the scaled delta; SetUpdate(true) tweens use the unscaled one.
        static void Tick(float dt)
        {
            foreach (Tween t in running.ToArray())
            {
                if (!t.active) continue;
                if (t.Dead) { t.Kill(); continue; }
                t.elapsed += t.unscaled ? Time.unscaledDeltaTime : dt;
                bool done = t.elapsed >= t.Full;
                t.Goto(done ? t.Full : t.elapsed);
                if (done) t.Finish();
            }
        }

        internal static float Eval(Ease e, float x)
        {
            switch (e)
            {
                case Ease.InQuad: return x * x;
                case Ease.OutQuad: return x * (2 - x);
                case Ease.InOutQuad: return x < 0.5f ? 2 * x * x : -1 + (4 - 2 * x) * x;
                case Ease.InOutSine: return (1 - (float)Math.Cos(Math.PI * x)) / 2;
                case Ease.OutBack: x -= 1; return x * x * (2.70158f * x + 1.70158f) + 1;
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
        internal bool unscaled, started, completed;
        internal bool active = true;
        internal TweenCallback onComplete;

        internal float Full => loops < 0 ? float.PositiveInfinity : duration * loops;
        internal virtual bool Dead => target is not null && target == null;
        internal abstract void Evaluate(float f, int loop);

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
            Evaluate(f, loop);
        }

        internal void Finish()
        {
            Kill();
            if (!completed) { completed = true; onComplete?.Invoke(); }
        }

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete && loops >= 0) { Goto(Full); Finish(); }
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
        internal override void Evaluate(float f, int loop)
        {
            apply ??= setup();
            apply(DOTween.Eval(ease, f) + (loopType == LoopType.Incremental ? loop : 0));
        }
    }

    public class Sequence : Tween
    {
        class Item { public float at; public Tween tween; public TweenCallback callback; public int fired = -1; }
        readonly List<Item> items = new List<Item>();
        float lastAt, lastLt;

        internal Sequence() { ease = Ease.Linear; }

        internal override bool Dead => items.Any(i => i.tween != null && i.tween.Dead);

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

        public Sequence AppendInterval(float interval)
        {
            lastAt = duration;
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add(new Item { at = duration, callback = callback });
            lastAt = duration;
            return this;
        }

        internal override void Evaluate(float f, int loop)
        {
            float lt = DOTween.Eval(ease, f) * duration;
            // Played backwards (a yoyo's way back), the children are applied last to first, as DOTween does.
            IEnumerable<Item> order = lt < lastLt ? Enumerable.Reverse(items.ToArray()) : items.ToArray();
            lastLt = lt;
            foreach (Item i in order)
            {
                if (i.callback != null)
                {
                    if (lt >= i.at && i.fired != loop) { i.fired = loop; i.callback(); }
                }
                else if (lt >= i.at || i.tween.started)
                {
                    float ct = Mathf.Clamp(lt - i.at, 0, i.tween.Full);
                    i.tween.Goto(ct);
                    if (ct >= i.tween.Full && !i.tween.completed) { i.tween.completed = true; i.tween.onComplete?.Invoke(); }
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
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

        static Tweener Vector(Object target, float d, Func<Vector3> get, Action<Vector3> set, Vector3 end, bool snap) =>
            To(target, d, () =>
            {
                Vector3 a = get();
                return p =>
                {
                    Vector3 v = Vector3.LerpUnclamped(a, end, p);
                    set(snap ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v);
                };
            });

        static Tweener Axis(Transform t, int i, float end, float d, bool snap) =>
            Float(t, d, () => t.localPosition[i], v => { Vector3 p = t.localPosition; p[i] = v; t.localPosition = p; }, end, snap);

        static Tweener Turn(Transform t, float d, Func<Quaternion> get, Action<Quaternion> set, Vector3 end) =>
            To(t, d, () => { Quaternion a = get(), b = Quaternion.Euler(end); return p => set(Quaternion.SlerpUnclamped(a, b, p)); });

        static Tweener ColorTo(Object target, float d, Func<Color> get, Action<Color> set, Color end) =>
            To(target, d, () => { Color a = get(); return p => set(Color.LerpUnclamped(a, end, p)); });

        public static Tweener DOScale(this Transform t, Vector3 end, float d) =>
            Vector(t, d, () => t.localScale, v => t.localScale = v, end, false);
        public static Tweener DOScale(this Transform t, float end, float d) => t.DOScale(Vector3.one * end, d);
        public static Tweener DOMove(this Transform t, Vector3 end, float d, bool snapping = false) =>
            Vector(t, d, () => t.position, v => t.position = v, end, snapping);
        public static Tweener DOLocalMove(this Transform t, Vector3 end, float d, bool snapping = false) =>
            Vector(t, d, () => t.localPosition, v => t.localPosition = v, end, snapping);
        public static Tweener DOLocalMoveX(this Transform t, float end, float d, bool snapping = false) => Axis(t, 0, end, d, snapping);
        public static Tweener DOLocalMoveY(this Transform t, float end, float d, bool snapping = false) => Axis(t, 1, end, d, snapping);
        public static Tweener DOLocalMoveZ(this Transform t, float end, float d, bool snapping = false) => Axis(t, 2, end, d, snapping);
        public static Tweener DORotate(this Transform t, Vector3 end, float d) => Turn(t, d, () => t.rotation, q => t.rotation = q, end);
        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float d) =>
            Turn(t, d, () => t.localRotation, q => t.localRotation = q, end);

        public static Tweener DOFade(this Graphic g, float end, float d) =>
            Float(g, d, () => g.color.a, a => { Color c = g.color; c.a = a; g.color = c; }, end, false);
        public static Tweener DOFade(this SpriteRenderer s, float end, float d) =>
            Float(s, d, () => s.color.a, a => { Color c = s.color; c.a = a; s.color = c; }, end, false);
        public static Tweener DOColor(this SpriteRenderer s, Color end, float d) => ColorTo(s, d, () => s.color, c => s.color = c, end);
    }
}
