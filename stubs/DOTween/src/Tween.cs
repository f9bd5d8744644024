// Stand-in for DOTween: tweens, tweeners and sequences, and their timeline.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class ABSSequentiable
    {
    }

    /// <summary>
    /// A timeline: an optional delay, then duration × loops. Positions given to Goto include the
    /// delay. Start values are read when the timeline first passes its delay.
    /// </summary>
    public abstract class Tween : ABSSequentiable
    {
        /// <summary>
        /// Only onComplete, onUpdate and onKill exist on this stub tween. DOTween also offers
        /// OnStart, OnPlay, OnPause, OnRewind and OnStepComplete callbacks.
        /// </summary>
        public TweenCallback onComplete;
        public float timeScale = 1f;

        internal TweenCallback onUpdate;
        internal TweenCallback onKill;
        internal object target;
        internal GameObject link;
        internal float delay;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal AnimationCurve easeCurve;
        internal bool isRelative;
        internal bool ignoreTimeScale;

        internal bool active = true;
        internal bool playing = true;
        internal bool complete;
        internal bool started;
        internal bool killing;
        internal Sequence parent;
        internal float elapsed;

        /// <summary>Inside a sequence an endless tween counts one loop.</summary>
        internal float FullDuration(bool nested)
        {
            if (loops < 0) return nested ? delay + duration : float.PositiveInfinity;
            return delay + duration * Math.Max(1, loops);
        }

        internal void Goto(float position, bool nested)
        {
            if (position < delay)
            {
                if (started) Render(0, 0f);
                return;
            }

            if (!started)
            {
                started = true;
                Startup();
            }

            float t = position - delay;
            int count = loops < 0 ? (nested ? 1 : int.MaxValue) : Math.Max(1, loops);
            int loop;
            float fraction;
            if (duration <= 0f)
            {
                loop = count == int.MaxValue ? 0 : count - 1;
                fraction = 1f;
            }
            else
            {
                double index = Math.Floor(t / duration);
                if (index >= count)
                {
                    loop = count - 1;
                    fraction = 1f;
                }
                else
                {
                    loop = (int)index;
                    fraction = (t - loop * duration) / duration;
                }
            }

            Render(loop, fraction);
        }

        /// <summary>The eased place (0..1) in a loop; a curve ease plays linear (the engine's curves hold no keys).</summary>
        internal float Eased(float x) => easeCurve != null ? x : Easing.Evaluate(ease, x);

        internal bool Backwards(int loop) => loopType == LoopType.Yoyo && loop % 2 == 1;

        internal abstract void Startup();

        internal abstract void Render(int loop, float fraction);

        internal bool Matches(object targetOrId) => targetOrId != null && (ReferenceEquals(target, targetOrId) || Equals(target, targetOrId));

        /// <summary>A linked object or a target object that was destroyed ends the tween.</summary>
        internal bool LostTarget()
        {
            if (!ReferenceEquals(link, null) && link == null) return true;
            return target is UnityEngine.Object o && o == null;
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener()
        {
        }
    }
}

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal DOGetter<T1> getter;
        internal DOSetter<T1> setter;
        internal T2 endSpec;
        internal T2 startValue;
        internal T2 endValue;
        internal TPlugOptions plugOptions;
        internal Plugin<T1, T2, TPlugOptions> plugin;
        internal Func<T2, T2> fromValue;
        internal bool hasBase;
        internal T2 baseValue;

        internal TweenerCore()
        {
        }

        internal override void Startup()
        {
            T2 current = hasBase ? baseValue : plugin.ToTweened(getter());
            startValue = fromValue != null ? fromValue(current) : current;
            T2 end = isRelative ? plugin.Add(current, endSpec) : endSpec;
            endValue = plugin.PrepareEnd(startValue, plugin.Merge(current, end, plugOptions), plugOptions);
        }

        internal override void Render(int loop, float fraction)
        {
            float x = Eased(Backwards(loop) ? 1f - fraction : fraction);
            if (loopType == LoopType.Incremental) x += loop;
            T2 value = plugin.Lerp(startValue, endValue, x, plugOptions);
            setter(plugin.ToTarget(plugin.Merge(plugin.ToTweened(getter()), value, plugOptions)));
        }

        /// <summary>Starts from a value made from the current one; with setImmediately it is shown at once.</summary>
        internal TweenerCore<T1, T2, TPlugOptions> SetFrom(Func<T2, T2> from, bool setImmediately)
        {
            fromValue = from;
            if (setImmediately)
            {
                baseValue = plugin.ToTweened(getter());
                hasBase = true;
                setter(plugin.ToTarget(plugin.Merge(baseValue, from(baseValue), plugOptions)));
            }

            return this;
        }
    }
}

namespace DG.Tweening
{
    /// <summary>
    /// Tweens and callbacks placed on one timeline. A nested tween starts (reads its start values)
    /// when the sequence first reaches it; each is re-rendered only when its own time changes, in
    /// timeline order going forward and in reverse order going back.
    /// </summary>
    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float position;
            public Tween tween;
            public TweenCallback callback;
            public float lastLocal = -1f;
        }

        private readonly List<Item> items = new List<Item>();
        private float lastInsert;
        private int lastLoop = -1;
        private float lastPosition = -1f;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal Sequence Add(float position, Tween tween)
        {
            if (tween == null || tween.parent != null) return this;
            TweenManager.Remove(tween);
            tween.parent = this;
            items.Add(new Item { position = position, tween = tween });
            lastInsert = position;
            duration = Math.Max(duration, position + tween.FullDuration(true));
            return this;
        }

        internal Sequence AddCallback(float position, TweenCallback callback)
        {
            items.Add(new Item { position = position, callback = callback });
            duration = Math.Max(duration, position);
            return this;
        }

        internal float LastInsert => lastInsert;

        internal void AddInterval(float interval) => duration += Math.Max(0f, interval);

        internal override void Startup()
        {
        }

        internal override void Render(int loop, float fraction)
        {
            if (loop != lastLoop)
            {
                if (lastLoop >= 0)
                {
                    RenderChildren(lastPosition, Backwards(lastLoop) ? 0f : duration);
                    if (!active) return;
                    if (loopType != LoopType.Yoyo) Rewind();
                }

                lastLoop = loop;
            }

            float x = Eased(Backwards(loop) ? 1f - fraction : fraction);
            float position = x * duration;
            RenderChildren(lastPosition, position);
            lastPosition = position;
        }

        private void Rewind()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                Item item = items[i];
                if (item.tween == null || !item.tween.started || item.lastLocal == 0f) continue;
                item.lastLocal = 0f;
                item.tween.Goto(0f, true);
            }

            lastPosition = -1f;
        }

        private void RenderChildren(float from, float to)
        {
            bool forward = to >= from;
            for (int n = 0; n < items.Count; n++)
            {
                if (!active) return;
                Item item = items[forward ? n : items.Count - 1 - n];
                if (item.callback != null)
                {
                    if (forward && from < item.position && item.position <= to) item.callback();
                    continue;
                }

                Tween tween = item.tween;
                float raw = to - item.position;
                if (raw < 0f && !tween.started) continue;
                float full = tween.FullDuration(true);
                float local = Math.Clamp(raw, 0f, full);
                if (local == item.lastLocal) continue;
                float previous = item.lastLocal;
                item.lastLocal = local;
                tween.Goto(local, true);
                if (tween.started) tween.onUpdate?.Invoke();
                if (local >= full && previous < full) tween.onComplete?.Invoke();
            }
        }

        internal void Deactivate()
        {
            foreach (Item item in items)
            {
                if (item.tween == null) continue;
                item.tween.active = false;
                item.tween.playing = false;
                (item.tween as Sequence)?.Deactivate();
            }
        }
    }

    /// <summary>The running top-level tweens, advanced once a frame by a hidden runner object.</summary>
    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static TweenRunner runner;

        internal static IEnumerable<Tween> Active => tweens.ToArray();

        internal static TweenRunner Runner
        {
            get
            {
                if (runner == null)
                {
                    var go = new GameObject("[DOTween]");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    runner = go.AddComponent<TweenRunner>();
                }

                return runner;
            }
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            _ = Runner;
            tweens.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween) => tweens.Remove(tween);

        internal static void Clear(TweenRunner destroyed)
        {
            if (!ReferenceEquals(destroyed, runner)) return;
            runner = null;
            tweens.Clear();
        }

        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (!tween.active) continue;
                // As in safe mode: a tween whose target is gone, or that throws, is killed and the
                // others go on.
                try
                {
                    if (tween.LostTarget())
                    {
                        Kill(tween, false);
                        continue;
                    }

                    // The delta is scaled only by the tween's own timeScale. In DOTween the global
                    // DOTween.timeScale multiplies it as well.
                    Advance(tween, (tween.ignoreTimeScale ? unscaledDeltaTime : deltaTime) * tween.timeScale);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: a tween was killed after an error: " + e);
                    tween.killing = false;
                    Kill(tween, false);
                }
            }
        }

        private static void Advance(Tween tween, float delta)
        {
            if (!tween.playing) return;
            tween.elapsed += delta;
            float full = tween.FullDuration(false);
            bool done = tween.elapsed >= full;
            tween.Goto(done ? full : tween.elapsed, false);
            if (!tween.active) return;
            if (tween.started) tween.onUpdate?.Invoke();
            if (done && tween.active)
            {
                tween.complete = true;
                tween.onComplete?.Invoke();
                // A finished top-level tween is always killed here. DOTween keeps it alive when
                // autoKill is turned off for that tween.
                Kill(tween, false);
            }
        }

        /// <summary>With complete, the tween first jumps to its end and calls OnComplete.</summary>
        internal static void Kill(Tween tween, bool complete)
        {
            if (!tween.active || tween.killing) return;
            tween.killing = true;
            if (complete && !tween.complete)
            {
                float full = tween.FullDuration(false);
                tween.Goto(float.IsInfinity(full) ? tween.delay + tween.duration : full, tween.parent != null);
                tween.complete = true;
                tween.onComplete?.Invoke();
            }

            tween.active = false;
            tween.playing = false;
            tweens.Remove(tween);
            (tween as Sequence)?.Deactivate();
            tween.onKill?.Invoke();
        }

        internal static int Kill(Func<Tween, bool> match, bool complete)
        {
            int count = 0;
            foreach (Tween tween in tweens.ToArray())
            {
                if (!tween.active || !match(tween)) continue;
                Kill(tween, complete);
                count++;
            }

            return count;
        }
    }

    /// <summary>Hidden object that drives the tweens from the engine's frame loop.</summary>
    internal sealed class TweenRunner : MonoBehaviour
    {
        /// <summary>
        /// Every tween advances from this one Update call, since the stub has no update type. In
        /// DOTween a tween can instead run in LateUpdate or FixedUpdate, or be updated manually.
        /// </summary>
        private void Update()
        {
            TweenManager.Update(Time.deltaTime, Time.unscaledDeltaTime);
        }

        private void OnDestroy()
        {
            TweenManager.Clear(this);
        }
    }
}
