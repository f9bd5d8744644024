// Stand-in for DOTween: the DOTween and DOVirtual entry points and the settings/control extensions.
using System;
using System.Collections;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>Kept for callers; the frame loop's delta time is used as it is.</summary>
        public static bool useSmoothDeltaTime;

        public static Sequence Sequence() => TweenManager.Add(new Sequence());

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Create(getter, setter, endValue, duration, PluginSet.Float, default, null);

        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) =>
            Create(getter, setter, endValue, duration, PluginSet.Vector2, default, null);

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            Create(getter, setter, endValue, duration, PluginSet.Vector3, default, null);

        /// <summary>Whether a live tween of the target has not yet completed; with alsoCheckIfIsPlaying it must also be playing.</summary>
        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
        {
            foreach (Tween tween in TweenManager.Active)
            {
                if (tween.active && !tween.complete && tween.Matches(targetOrId) && (!alsoCheckIfIsPlaying || tween.playing))
                    return true;
            }

            return false;
        }

        public static int Kill(object targetOrId, bool complete = false) => TweenManager.Kill(t => t.Matches(targetOrId), complete);

        public static int KillAll(bool complete = false) => TweenManager.Kill(_ => true, complete);

        internal static TweenerCore<T1, T2, TOptions> Create<T1, T2, TOptions>(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue,
            float duration, Plugin<T1, T2, TOptions> plugin, TOptions options, object target) where TOptions : struct
        {
            return TweenManager.Add(new TweenerCore<T1, T2, TOptions>
            {
                getter = getter,
                setter = setter,
                endSpec = endValue,
                duration = Math.Max(0f, duration),
                plugin = plugin,
                plugOptions = options,
                target = target,
            });
        }
    }

    public static class DOVirtual
    {
        /// <summary>An empty sequence as long as the delay, calling back when it completes.</summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.AddInterval(delay);
            sequence.onComplete = callback;
            sequence.ignoreTimeScale = ignoreTimeScale;
            return sequence;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t) => s.Add(s.duration, t);

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) => s.AddCallback(s.duration, callback);

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.AddInterval(interval);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t) => s.Add(atPosition, t);

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) => s.AddCallback(atPosition, callback);

        /// <summary>Starts with the tween appended or inserted last.</summary>
        public static Sequence Join(this Sequence s, Tween t) => s.Add(s.LastInsert, t);

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onKill = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = Math.Max(0f, delay);
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            t.easeCurve = null;
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            t.easeCurve = animCurve;
            return t;
        }

        /// <summary>The tween is killed once the object is destroyed.</summary>
        public static T SetLink<T>(this T t, GameObject gameObject) where T : Tween
        {
            t.link = gameObject;
            return t;
        }

        /// <summary>-1 loops for ever.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loopType = loopType;
            return t.SetLoops(loops);
        }

        /// <summary>The end value is added to the value the tween starts from.</summary>
        public static T SetRelative<T>(this T t, bool isRelative) where T : Tween
        {
            t.isRelative = isRelative;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }

        /// <summary>
        /// The update type is ignored and the tween stays on the frame loop. DOTween instead moves
        /// the tween to the given loop, such as late, fixed or manual update.
        /// </summary>
        public static T SetUpdate<T>(this T t, UpdateType updateType) where T : Tween => t;

        public static TweenerCore<Color, Color, ColorOptions> From(this TweenerCore<Color, Color, ColorOptions> t, float fromAlphaValue,
            bool setImmediately = true, bool isRelative = false)
        {
            return t.SetFrom(c => new Color(c.r, c.g, c.b, isRelative ? c.a + fromAlphaValue : fromAlphaValue), setImmediately);
        }

        public static TweenerCore<T1, T2, TPlugOptions> From<T1, T2, TPlugOptions>(this TweenerCore<T1, T2, TPlugOptions> t, T2 fromValue,
            bool setImmediately = true, bool isRelative = false) where TPlugOptions : struct
        {
            return t.SetFrom(c => isRelative ? t.plugin.Add(c, fromValue) : fromValue, setImmediately);
        }

        /// <summary>On an axis tween the value goes to that axis, otherwise to every axis.</summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> From(this TweenerCore<Vector3, Vector3, VectorOptions> t, float fromValue,
            bool setImmediately = true, bool isRelative = false)
        {
            return t.From(new Vector3(fromValue, fromValue, fromValue), setImmediately, isRelative);
        }
    }

    public static class TweenExtensions
    {
        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active) t.playing = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active) t.playing = true;
            return t;
        }

        /// <summary>Waits until the tween completes or is killed.</summary>
        public static YieldInstruction WaitForCompletion(this Tween t) => TweenManager.Runner.StartCoroutine(Wait(t));

        private static IEnumerator Wait(Tween t)
        {
            while (t.active && !t.complete) yield return null;
        }

        public static bool IsActive(this Tween t) => t != null && t.active;

        public static bool IsComplete(this Tween t) => t != null && t.complete;

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null) return;
            if (t.parent != null) return; // a nested tween lives and dies with its sequence
            TweenManager.Kill(t, complete);
        }
    }
}
