// Stand-in for DOTween (DG.Tweening), not DOTween: tweens move their values over the engine stand-in's
// frames with DOTween's default OutQuad ease, and OnComplete runs when a tween ends.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal bool paused;
        internal TweenCallback onComplete;
        internal Action begin;
        internal Action<float> apply;
        float _elapsed;
        bool _started;

        /// <summary>Moves the tween on by dt; true once it has ended.</summary>
        internal virtual bool Advance(float dt)
        {
            if (delay > 0)
            {
                // Any part of dt past the end of the delay is dropped, and progress starts only on
                // the next frame. DOTween instead carries that leftover time into the tween.
                delay -= dt;
                return false;
            }
            if (!_started)
            {
                _started = true;
                begin?.Invoke();
            }
            _elapsed += dt;
            float p = duration <= 0 ? 1 : Math.Min(1, _elapsed / duration);
            apply?.Invoke(1 - (1 - p) * (1 - p));
            return p >= 1;
        }

        internal void Complete() => onComplete?.Invoke();
    }

    public class Tweener : Tween
    {
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> _tweens = new List<Tween>();

        public Sequence Append(Tween t)
        {
            DOTween.running.Remove(t);
            _tweens.Add(t);
            return this;
        }

        internal override bool Advance(float dt)
        {
            // Only the first appended tween advances each frame, and the next one starts on the
            // following frame without the leftover time. DOTween's sequences play their tweens on
            // one continuous timeline.
            if (_tweens.Count > 0 && _tweens[0].Advance(dt))
            {
                Tween done = _tweens[0];
                _tweens.RemoveAt(0);
                done.Complete();
            }
            return _tweens.Count == 0;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> running = new List<Tween>();
        static bool _hooked;

        public static void Init()
        {
            if (_hooked) return;
            _hooked = true;
            Host.frameHooks.Add(Update);
        }

        public static Sequence Sequence() => Run(new Sequence(), null);

        internal static T Run<T>(T t, object target) where T : Tween
        {
            Init();
            t.target = target;
            running.Add(t);
            return t;
        }

        /// <summary>Tweens of a destroyed target are killed, as DOTween's safe mode does.</summary>
        static void Update()
        {
            foreach (Tween t in running.ToList())
            {
                if (t.target is UnityEngine.Object o && !o)
                {
                    running.Remove(t);
                }
                else if (!t.paused && t.Advance(Time.deltaTime))
                {
                    running.Remove(t);
                    t.Complete();
                }
            }
        }

        internal static int Pause(object target)
        {
            // Tweens that are already paused are counted too. DOTween's Pause returns only the
            // number of tweens it actually paused.
            List<Tween> found = running.Where(t => t.target == target).ToList();
            found.ForEach(t => t.paused = true);
            return found.Count;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener To<T>(Transform tr, float duration, Func<T> get, Func<T, float, T> lerp, Action<T> set)
        {
            T from = default;
            return DOTween.Run(new Tweener
            {
                duration = duration,
                begin = () => from = get(),
                apply = p => set(lerp(from, p)),
            }, tr);
        }

        public static Tweener DOMove(this Transform t, Vector3 to, float duration) =>
            To(t, duration, () => t.position, (f, p) => Vector3.LerpUnclamped(f, to, p), v => t.position = v);

        public static Tweener DOLocalMoveX(this Transform t, float to, float duration) =>
            To(t, duration, () => t.localPosition.x, (f, p) => f + (to - f) * p, x => t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z));

        public static Tweener DOLocalMoveY(this Transform t, float to, float duration) =>
            To(t, duration, () => t.localPosition.y, (f, p) => f + (to - f) * p, y => t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z));

        public static Tweener DOScale(this Transform t, float to, float duration) => t.DOScale(Vector3.one * to, duration);

        public static Tweener DOScale(this Transform t, Vector3 to, float duration) =>
            To(t, duration, () => t.localScale, (f, p) => Vector3.LerpUnclamped(f, to, p), v => t.localScale = v);

        public static Tweener DORotateQuaternion(this Transform t, Quaternion to, float duration) =>
            To(t, duration, () => t.rotation, (f, p) => Quaternion.Slerp(f, to, p), q => t.rotation = q);

        public static Tweener DOColor(this Graphic g, Color to, float duration)
        {
            Color from = default;
            return DOTween.Run(new Tweener
            {
                duration = duration,
                begin = () => from = g.color,
                apply = p => g.color = new Color(from.r + (to.r - from.r) * p, from.g + (to.g - from.g) * p, from.b + (to.b - from.b) * p, from.a + (to.a - from.a) * p),
            }, g);
        }

        public static int DOPause(this Transform t) => DOTween.Pause(t);
    }
}
