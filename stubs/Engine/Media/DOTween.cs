// Stand-in for DOTween (DG.Tweening): the tweens src calls, interpolated over frame time by EngineLoop.OnFrame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only five eases exist here, where DOTween's Ease has many more, such as sine, cubic, elastic
    /// and bounce; Unset falls to the OutQuad curve in Eased, which is also DOTween's default ease.
    /// </summary>
    public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad }

    public abstract class Tween
    {
        public TweenCallback onComplete;
        public TweenCallback onUpdate;
        internal object target;
        internal float duration;
        internal Ease ease = Ease.OutQuad;
        internal bool active = true, playing = true;
        float elapsed;
        bool started;
        readonly int createdFrame = Time.frameCount;

        internal abstract void Startup();
        internal abstract void Apply(float t);

        /// <summary>
        /// Play and Pause are plain void methods here; in DOTween they are extension methods that
        /// return the tween so calls can be chained.
        /// </summary>
        public void Play() { playing = true; }
        public void Pause() { playing = false; }

        public void Kill(bool complete = false)
        {
            if (!active) return;
            active = false;
            if (!complete) return;
            if (!started) Startup();
            Apply(1);
            onComplete?.Invoke();
        }

        internal void Step(float deltaTime)
        {
            // A tween starts on the frame after the one that made it.
            if (!playing || Time.frameCount == createdFrame) return;
            if (target is UnityEngine.Object o && o == null) { active = false; return; }
            if (!started) { started = true; Startup(); }
            elapsed += deltaTime;
            // The tolerance keeps float sums of the fixed step (0.02 x 50) from needing an extra frame.
            float t = duration <= 0 || elapsed >= duration - 1e-4f ? 1 : elapsed / duration;
            Apply(Eased(t));
            onUpdate?.Invoke();
            if (t < 1 || !active) return;
            active = false;
            onComplete?.Invoke();
        }

        float Eased(float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - (2 - 2 * t) * (2 - 2 * t) / 2;
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public class Tweener : Tween
    {
        readonly Action startup;
        readonly Action<float> apply;

        internal Tweener(object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
            TweenManager.Add(this);
        }

        internal override void Startup() { startup(); }
        internal override void Apply(float t) { apply(t); }
    }

    static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            EngineLoop.OnFrame += Update;
            EngineLoop.OnReset += tweens.Clear;
        }

        internal static void Add(Tween tween) { tweens.Add(tween); }

        internal static int ForTarget(object target, Action<Tween> action)
        {
            var found = tweens.FindAll(t => t.active && ReferenceEquals(t.target, target));
            found.ForEach(action);
            return found.Count;
        }

        static void Update()
        {
            foreach (var tween in tweens.ToArray())
            {
                try { if (tween.active) tween.Step(Time.deltaTime); }
                catch (Exception e) { Debug.LogException(e); }
            }
            tweens.RemoveAll(t => !t.active);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(object target, float duration, Func<Vector3> getter, Action<Vector3> setter, Func<Vector3> end)
        {
            Vector3 from = default, to = default;
            return new Tweener(target, duration, () => { from = getter(); to = end(); }, t => setter(Vector3.LerpUnclamped(from, to, t)));
        }

        static Tweener To(object target, float duration, Func<Quaternion> getter, Action<Quaternion> setter, Func<Quaternion> end)
        {
            Quaternion from = default, to = default;
            return new Tweener(target, duration, () => { from = getter(); to = end(); }, t => setter(Quaternion.SlerpUnclamped(from, to, t)));
        }

        static Tweener To(object target, float duration, Func<float> getter, Action<float> setter, float to)
        {
            float from = 0;
            return new Tweener(target, duration, () => from = getter(), t => setter(from + (to - from) * t));
        }

        /// <summary>
        /// The snapping argument is ignored here and in the other move shortcuts, while DOTween
        /// rounds the tweened values to whole numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            To(target, duration, () => target.position, v => target.position = v, () => endValue);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            To(target, duration, () => target.localPosition, v => target.localPosition = v, () => endValue);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            To(target, duration, () => target.localPosition.x, v => { var p = target.localPosition; p.x = v; target.localPosition = p; }, endValue);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            To(target, duration, () => target.localPosition.y, v => { var p = target.localPosition; p.y = v; target.localPosition = p; }, endValue);

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false) =>
            To(target, duration, () => target.localPosition.z, v => { var p = target.localPosition; p.z = v; target.localPosition = p; }, endValue);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration) =>
            To(target, duration, () => target.rotation, q => target.rotation = q, () => Quaternion.Euler(endValue));

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration) =>
            To(target, duration, () => target.localRotation, q => target.localRotation = q, () => Quaternion.Euler(endValue));

        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration) =>
            To(target, duration, () => target.localRotation, q => target.localRotation = q, () => endValue);

        /// <summary>
        /// Unlike DOTween's DOLookAt, there are no axis-constraint or up arguments; the end
        /// rotation is LookRotation with the default up, fixed when the tween starts.
        /// </summary>
        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration) =>
            To(target, duration, () => target.rotation, q => target.rotation = q, () => Quaternion.LookRotation(towards - target.position));

        public static Tweener DOFieldOfView(this Camera target, float endValue, float duration) =>
            To(target, duration, () => target.fieldOfView, v => target.fieldOfView = v, endValue);

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration) =>
            To(target, duration, () => target.orthographicSize, v => target.orthographicSize = v, endValue);

        public static int DOKill(this Component target, bool complete = false) => TweenManager.ForTarget(target, t => t.Kill(complete));
        public static int DOPause(this Component target) => TweenManager.ForTarget(target, t => t.Pause());
        public static int DOPlay(this Component target) => TweenManager.ForTarget(target, t => t.Play());
    }
}
