// Stand-in for DOTween (DG.Tweening): tweens move values over scaled game time each frame, with
// the eases the game names (Linear, OutCubic and the default OutQuad), a delay, an id, and
// OnStart/OnUpdate/OnComplete. A tween takes its start value when its delay ends, and dies with
// its target; an exception in a callback is logged and ends the tween. DOTween.To, Kill,
// Complete and the shortcuts the game calls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();

    /// <summary>
    /// Only three of DOTween's eases exist here, so any other ease the game names will not compile
    /// against this stub.
    /// </summary>
    public enum Ease { OutQuad, Linear, OutCubic }

    public abstract class Tween
    {
        internal object id, target;
        internal float delay, duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onStart, onUpdate, onComplete;
        internal bool started, finished;

        internal abstract void Begin();
        internal abstract void Apply(float t);

        internal void Advance(float dt)
        {
            elapsed += dt;
            if (elapsed < delay) return;
            if (!started)
            {
                started = true;
                Begin();
                onStart?.Invoke();
            }
            float t = duration <= 0 ? 1 : Math.Min(1, (elapsed - delay) / duration);
            Apply(t);
            onUpdate?.Invoke();
            if (t >= 1) Finish();
        }

        internal void Finish()
        {
            if (finished) return;
            finished = true;
            if (!started) { started = true; Begin(); onStart?.Invoke(); }
            Apply(1);
            onComplete?.Invoke();
        }

        internal float Eased(float t) => ease switch
        {
            Ease.Linear => t,
            Ease.OutCubic => 1 - (1 - t) * (1 - t) * (1 - t),
            _ => 1 - (1 - t) * (1 - t),
        };
    }

    public class Tweener : Tween
    {
        readonly Action begin;
        readonly Action<float> apply;

        internal Tweener(object target, float duration, Action begin, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
            DOTween.tweens.Add(this);
        }

        internal override void Begin() => begin();
        internal override void Apply(float t) => apply(Eased(t));
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Float(null, duration, () => getter(), v => setter(v), endValue);

        internal static Tweener Float(object target, float duration, Func<float> get, Action<float> set, float end)
        {
            float start = 0;
            return new Tweener(target, duration, () => start = get(), t => set(start + (end - start) * t));
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            int start = 0;
            return new Tweener(null, duration, () => start = getter(), t => setter((int)Math.Round(start + (endValue - start) * t)));
        }

        static bool Matches(Tween t, object targetOrId) => !t.finished && (Equals(t.id, targetOrId) || ReferenceEquals(t.target, targetOrId));

        /// <summary>Stops the tweens with this id or target where they are.</summary>
        public static int Kill(object targetOrId)
        {
            var found = tweens.Where(t => Matches(t, targetOrId)).ToArray();
            foreach (var t in found) t.finished = true;
            return found.Length;
        }

        /// <summary>Sends the tweens with this id or target to their end, with their callbacks.</summary>
        public static int Complete(object targetOrId)
        {
            var found = tweens.Where(t => Matches(t, targetOrId)).ToArray();
            foreach (var t in found) t.Finish();
            return found.Length;
        }

        internal static void Update(float dt)
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.finished) continue;
                if (t.target is UnityEngine.Object o && o == null) t.finished = true;
                else
                {
                    try { t.Advance(dt); }
                    catch (Exception e) { t.finished = true; Debug.LogException(e); }
                }
            }
            tweens.RemoveAll(t => t.finished);
        }

        internal static void Reset() => tweens.Clear();
    }

    public static class ShortcutExtensions
    {
        static Tweener Vector(object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end)
        {
            var start = Vector3.zero;
            return new Tweener(target, duration, () => start = get(), t => set(start + (end - start) * t));
        }

        /// <summary>
        /// The snapping argument is ignored here; in DOTween, true rounds the moved values to whole
        /// numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Vector(target, duration, () => target.position, v => target.position = v, endValue);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
            DOTween.Float(target, duration, () => target.localPosition.y, y => { var p = target.localPosition; p.y = y; target.localPosition = p; }, endValue);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Vector(target, duration, () => target.localScale, v => target.localScale = v, endValue);

        public static Tweener DOScaleX(this Transform target, float endValue, float duration) =>
            DOTween.Float(target, duration, () => target.localScale.x, x => { var s = target.localScale; s.x = x; target.localScale = s; }, endValue);

        public static Tweener DOScaleZ(this Transform target, float endValue, float duration) =>
            DOTween.Float(target, duration, () => target.localScale.z, z => { var s = target.localScale; s.z = z; target.localScale = s; }, endValue);

        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration)
        {
            Quaternion start = Quaternion.identity, end = Quaternion.identity;
            return new Tweener(target, duration, () => { start = target.rotation; end = Quaternion.LookRotation(towards - target.position); },
                t => target.rotation = Quaternion.Lerp(start, end, t));
        }

        public static Tweener DOFade(this Material target, float endValue, float duration) =>
            DOTween.Float(target, duration, () => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue);
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            var start = Vector2.zero;
            return new Tweener(target, duration, () => start = target.sizeDelta, t => target.sizeDelta = start + (endValue - start) * t);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration) =>
            DOTween.Float(target, duration, () => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue);
    }
}
