// Stand-in for DOTween (DG.Tweening): tweens and sequences advanced by the engine stand-in's frames.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();

    public enum Ease { InOutFlash }

    public enum RotateMode { Fast, FastBeyond360 }

    public abstract class Tween
    {
        internal float duration;
        internal float elapsed;
        internal TweenCallback onComplete;
        internal Transform target;
        bool begun;

        protected abstract void Begin();
        protected abstract void Apply(float t);

        /// <summary>Advances by dt; true once the tween is over (completed or its target gone).</summary>
        internal virtual bool Tick(float dt)
        {
            if (!ReferenceEquals(target, null) && target == null) return true;
            if (!begun) { begun = true; Begin(); }
            elapsed += dt;
            bool over = elapsed >= duration - 1e-5f;
            Apply(duration <= 0 ? 1f : System.Math.Min(1f, elapsed / duration));
            if (over && onComplete != null) Host.Guard(() => onComplete());
            return over;
        }
    }

    public class Tweener : Tween
    {
        readonly System.Func<float> getFrom;
        readonly System.Action<float> set;
        readonly float to;
        float from;

        internal Tweener(System.Func<float> getFrom, System.Action<float> set, float to, float duration)
        {
            this.getFrom = getFrom;
            this.set = set;
            this.to = to;
            this.duration = duration;
            Host.tweens.Add(this);
        }

        protected override void Begin() { from = getFrom(); }

        protected override void Apply(float t) { set(from + (to - from) * t); }
    }

    public class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        int current;

        internal Sequence() { Host.tweens.Add(this); }

        public Sequence Append(Tween t)
        {
            Host.tweens.Remove(t);
            items.Add(t);
            duration += t.duration;
            return this;
        }

        protected override void Begin() { }

        protected override void Apply(float t) { }

        internal override bool Tick(float dt)
        {
            while (current < items.Count && items[current].Tick(dt)) { current++; dt = 0; }
            if (current < items.Count) return false;
            if (onComplete != null) Host.Guard(() => onComplete());
            return true;
        }
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new Tweener(() => getter(), v => setter(v), endValue, duration);
        }

        public static Sequence Sequence() { return new Sequence(); }

        /// <summary>Kills every tween without completing it.</summary>
        public static int KillAll()
        {
            int n = Host.tweens.Count;
            Host.tweens.Clear();
            return n;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            // The ease is ignored, so every tween here moves linearly, while DOTween applies the
            // chosen ease, OutQuad by default.
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener Vector(Transform target, System.Func<Vector3> get, System.Action<Vector3> set, Vector3 end, float duration)
        {
            Vector3 start = default(Vector3);
            Tweener t = new Tweener(() => { start = get(); return 0f; }, k => set(start + (end - start) * k), 1f, duration);
            t.target = target;
            return t;
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOMoveZ(this Transform target, float endValue, float duration)
        {
            Tweener t = new Tweener(() => target.position.z, z => target.position = new Vector3(target.position.x, target.position.y, z), endValue, duration);
            t.target = target;
            return t;
        }

        /// <summary>FastBeyond360 turns through the whole difference, more than a full turn included.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // The mode is ignored: Euler angles are interpolated component by component, so Fast
            // does not take the shortest turn as it does in DOTween.
            return Vector(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration);
        }
    }
}
