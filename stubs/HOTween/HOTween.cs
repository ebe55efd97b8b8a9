// Tween stand-in: a small working replacement for the HOTween library that src/ calls. A tween moves
// one Vector3 property of its target (position, localScale) from its current value to the given one
// over that much game time, eased, then runs its OnComplete callback. It advances with the host's
// frames through an updater object that survives level loads.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween
{
    /// <summary>
    /// Only these five eases exist here; HOTween has many more.
    /// </summary>
    public enum EaseType { Linear, EaseOutSine, EaseInQuint, EaseOutBack, EaseOutBounce }

    public enum CallbackType { OnComplete }

    public class TweenParms
    {
        internal string property;
        internal Vector3 to;
        internal EaseType ease = EaseType.Linear;

        public TweenParms Prop(string propertyName, Vector3 endValue)
        {
            property = propertyName;
            to = endValue;
            return this;
        }

        public TweenParms Ease(EaseType easeType)
        {
            ease = easeType;
            return this;
        }
    }

    public class Tweener
    {
        internal object target;
        internal PropertyInfo property;
        internal Vector3 from, to;
        internal float duration, elapsed;
        internal EaseType ease;
        internal Action onComplete;

        /// <summary>
        /// The callback type is ignored here, and any callback is kept as the one run at
        /// completion; HOTween keeps each type for its own event.
        /// </summary>
        public Tweener ApplyCallback(CallbackType callbackType, Action callback)
        {
            onComplete = callback;
            return this;
        }

        /// <summary>Returns false once finished or once its target is destroyed.</summary>
        internal bool Advance(float seconds)
        {
            if (target is UnityEngine.Object o && o == null)
                return false;
            elapsed += seconds;
            float t = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
            property.SetValue(target, from + (to - from) * Eased(t));
            if (t < 1)
                return true;
            onComplete?.Invoke();
            return false;
        }

        float Eased(float t)
        {
            switch (ease)
            {
                case EaseType.EaseOutSine:
                    return (float)Math.Sin(t * Math.PI / 2);
                case EaseType.EaseInQuint:
                    return t * t * t * t * t;
                case EaseType.EaseOutBack:
                    const float s = 1.70158f;
                    float u = t - 1;
                    return 1 + u * u * ((s + 1) * u + s);
                case EaseType.EaseOutBounce:
                    const float n = 7.5625f, d = 2.75f;
                    if (t < 1 / d)
                        return n * t * t;
                    if (t < 2 / d)
                        return n * (t -= 1.5f / d) * t + 0.75f;
                    if (t < 2.5f / d)
                        return n * (t -= 2.25f / d) * t + 0.9375f;
                    return n * (t -= 2.625f / d) * t + 0.984375f;
                default:
                    return t;
            }
        }
    }

    public static class HOTween
    {
        static readonly List<Tweener> tweens = new List<Tweener>();
        static TweenUpdater updater;

        public static Tweener To(object target, float duration, TweenParms parms)
        {
            if (updater == null)
            {
                tweens.Clear();
                var holder = new GameObject("HOTween");
                UnityEngine.Object.DontDestroyOnLoad(holder);
                updater = holder.AddComponent<TweenUpdater>();
            }
            // Only a property is looked up, so a field name leaves this null and the next line
            // throws; HOTween tweens public fields as well.
            PropertyInfo property = target.GetType().GetProperty(parms.property);
            var tween = new Tweener
            {
                target = target,
                property = property,
                from = (Vector3)property.GetValue(target),
                to = parms.to,
                duration = duration,
                ease = parms.ease
            };
            tweens.Add(tween);
            return tween;
        }

        internal static void Advance(float seconds)
        {
            foreach (Tweener tween in tweens.ToArray())
                if (!tween.Advance(seconds))
                    tweens.Remove(tween);
        }
    }
}

namespace Holoville.HOTween.Core
{
    /// <summary>Advances every tween once a frame.</summary>
    public class TweenUpdater : MonoBehaviour
    {
        void Update() => HOTween.Advance(Time.deltaTime);
    }
}
