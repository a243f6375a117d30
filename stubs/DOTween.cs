// Stand-in for the DOTween tweening library (DG.Tweening): tweens that run on the engine
// stand-in's frames and end exactly on their end values. Written from the scripts' calls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        OutQuad,
        InExpo,
        OutExpo,
    }

    public class Tween
    {
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal UnityEngine.Object target;
        internal Action start;
        internal Action<float> apply;
        internal TweenCallback onComplete;

        /// <summary>
        /// Advances the tween; true once it has ended or its target is gone.
        /// </summary>
        internal bool Step(float deltaTime)
        {
            if (!(target is null) && !target)
            {
                return true;
            }
            if (elapsed == 0)
            {
                start?.Invoke();
            }
            elapsed += deltaTime;
            float t = duration > 0 ? Math.Min(elapsed / duration, 1f) : 1f;
            apply?.Invoke(t < 1 ? Evaluate(ease, t) : 1f);
            if (t < 1)
            {
                return false;
            }
            onComplete?.Invoke();
            return true;
        }

        static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.OutQuad: return 1 - (1 - t) * (1 - t);
                case Ease.InExpo: return t == 0 ? 0 : (float)Math.Pow(2, 10 * t - 10);
                case Ease.OutExpo: return 1 - (float)Math.Pow(2, -10 * t);
                default: return t;
            }
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static Tween Play(Tween tween)
        {
            tweens.Add(tween);
            return tween;
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tween tween in tweens.ToList())
            {
                if (tween.Step(deltaTime))
                {
                    tweens.Remove(tween);
                }
            }
        }

        internal static void KillAll() => tweens.Clear();

        public static Tween ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            float from = 0;
            return Play(new Tween
            {
                duration = duration,
                start = () => from = getter().a,
                apply = p =>
                {
                    Color color = getter();
                    color.a = from + (endValue - from) * p;
                    setter(color);
                }
            });
        }
    }

    public static class DOVirtual
    {
        /// <summary>
        /// This stub ignores ignoreTimeScale and counts the delay only in the steps passed to
        /// DOTween.Update, while in DOTween true makes the delay run on unscaled time.
        /// </summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true) =>
            DOTween.Play(new Tween { duration = delay, onComplete = callback });
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return DOTween.Play(new Tween
            {
                target = target,
                duration = duration,
                start = () => from = target.position,
                apply = p => target.position = Vector3.Lerp(from, endValue, p)
            });
        }

        public static Tween DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration) =>
            MoveBy(target, byValue, duration, offset => target.position += offset);

        public static Tween DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration) =>
            MoveBy(target, byValue, duration, offset => target.localPosition += offset);

        /// <summary>
        /// Adds only its own change each frame, so blendable moves running together add up.
        /// </summary>
        static Tween MoveBy(Transform target, Vector3 byValue, float duration, Action<Vector3> move)
        {
            Vector3 applied = Vector3.zero;
            return DOTween.Play(new Tween
            {
                target = target,
                duration = duration,
                apply = p =>
                {
                    move(byValue * p - applied);
                    applied = byValue * p;
                }
            });
        }

        /// <summary>
        /// A new random offset within the strength vibrato times a second, shrinking to nothing
        /// when fadeOut is set; the object is back where it started when the shake ends.
        /// </summary>
        public static Tween DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato, float randomness, bool snapping, bool fadeOut)
        {
            // This stub ignores randomness and snapping. In DOTween, randomness varies the
            // direction of each shake and snapping rounds the values to whole numbers.
            Vector3 applied = Vector3.zero;
            int shakes = 0;
            Tween tween = null;
            tween = DOTween.Play(new Tween
            {
                target = target,
                duration = duration,
                ease = Ease.Linear,
                apply = p =>
                {
                    Vector3 offset = applied;
                    if (p >= 1)
                    {
                        offset = Vector3.zero;
                    }
                    else if (tween.elapsed * vibrato >= shakes)
                    {
                        shakes++;
                        float scale = fadeOut ? 1 - p : 1;
                        offset = new Vector3(UnityEngine.Random.Range(-strength.x, strength.x), UnityEngine.Random.Range(-strength.y, strength.y), UnityEngine.Random.Range(-strength.z, strength.z)) * scale;
                    }
                    target.localPosition += offset - applied;
                    applied = offset;
                }
            });
            return tween;
        }

        public static Tween DOFade(this Image target, float endValue, float duration)
        {
            float from = 0;
            return DOTween.Play(new Tween
            {
                target = target,
                duration = duration,
                start = () => from = target.color.a,
                apply = p =>
                {
                    Color color = target.color;
                    color.a = from + (endValue - from) * p;
                    target.color = color;
                }
            });
        }
    }
}
