// Stand-in for the Unity engine: coroutines, yield instructions, async operations and Invoke by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    /// <summary>Waits unscaled loop time (real time when the loop paces in real time).</summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float until;
        public WaitForSecondsRealtime(float time) => until = Time.unscaledTime + time;
        public override bool keepWaiting => Time.unscaledTime < until;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) => this.predicate = predicate;
        public override bool keepWaiting => predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        private volatile bool done;
        public bool isDone => done;
        internal virtual void Complete() => done = true;
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object loaded;
        public Object asset => loaded;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object wait;
        internal int waitFrame;
        internal float waitTime;
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> active = new List<Coroutine>();

        internal static void Clear() => active.Clear();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.destroyed || owner.gameObject == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            active.Add(co);
            Advance(co);
            return co;
        }

        internal static void Stop(Coroutine co)
        {
            if (co == null) return;
            co.done = true;
            active.Remove(co);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in active.ToArray())
                if (co.owner == (object)owner) Stop(co);
        }

        private static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop(co);
                    return;
                }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) Stop(co);
                    continue;
                }
                object y = top.Current;
                switch (y)
                {
                    case CustomYieldInstruction cy:
                        if (!cy.keepWaiting) continue;
                        break;
                    case IEnumerator nested:
                        co.stack.Push(nested);
                        continue;
                    case Coroutine other when other.done:
                        continue;
                    case WaitForSeconds ws:
                        co.waitTime = Time.time + ws.seconds;
                        break;
                }
                co.wait = y;
                co.waitFrame = Time.frameCount;
                return;
            }
        }

        private static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            switch (w)
            {
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                case WaitForSeconds _: return Time.frameCount > co.waitFrame && Time.time >= co.waitTime;
                default: return Time.frameCount > co.waitFrame;
            }
        }

        internal static void Process(bool endOfFrame)
        {
            foreach (Coroutine co in active.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || co.owner.gameObject == null || !co.owner.gameObject.activeInHierarchy)
                {
                    Stop(co);
                    continue;
                }
                bool ready;
                try { ready = Ready(co, endOfFrame); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop(co);
                    continue;
                }
                if (!ready) continue;
                co.wait = null;
                Advance(co);
            }
        }
    }

    internal static class Invokes
    {
        private sealed class Pending
        {
            internal MonoBehaviour target;
            internal string method;
            internal float due;
            internal float repeat;
        }

        private static readonly List<Pending> pending = new List<Pending>();

        internal static void Clear() => pending.Clear();

        internal static void Add(MonoBehaviour target, string method, float time, float repeat) =>
            pending.Add(new Pending { target = target, method = method, due = Time.time + Math.Max(0f, time), repeat = repeat });

        internal static void Cancel(MonoBehaviour target, string method) =>
            pending.RemoveAll(p => p.target == (object)target && (method == null || p.method == method));

        internal static bool IsInvoking(MonoBehaviour target, string method) =>
            pending.Exists(p => p.target == (object)target && (method == null || p.method == method));

        internal static void Process()
        {
            var due = pending.FindAll(p => p.due <= Time.time);
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (Pending p in due)
            {
                if (!pending.Contains(p)) continue;
                if (p.target.destroyed)
                {
                    pending.Remove(p);
                    continue;
                }
                // A repeat of zero or less runs once here, while Unity's InvokeRepeating rejects
                // such a rate.
                if (p.repeat > 0f) p.due += p.repeat;
                else pending.Remove(p);
                MethodInfo m = Lifecycle.FindMethod(p.target.GetType(), p.method, 0);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + p.target.GetType().Name + "." + p.method + " couldn't be called.");
                    continue;
                }
                try { m.Invoke(p.target, null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
        }
    }
}
