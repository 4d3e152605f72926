// Stand-in for Unity's coroutine and Invoke machinery: the yield instructions (WaitForSeconds,
// WaitForEndOfFrame, WaitUntil, CustomYieldInstruction, AsyncOperation, ...) and the schedulers
// that the EngineHost player loop ticks once per frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object wait;       // what the top routine yielded
        internal int resumeFrame;
        internal double until;

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// Ready has no case for this yield, so it resumes on the next frame's normal tick like a null
    /// yield; Unity resumes it after the next FixedUpdate step.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }

        public float progress { get; internal set; }

        /// <summary>
        /// Stored but never read in this stub; in Unity, false holds a scene load at 0.9 progress
        /// until it is set back to true.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
    }

    // A yield that waits while keepWaiting is true; run as a nested routine, as in Unity.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset()
        {
        }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly double m_Until;

        public WaitForSecondsRealtime(float time)
        {
            m_Until = Time.s_Unscaled + time;
        }

        public override bool keepWaiting => Time.s_Unscaled + 1e-5 < m_Until;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting => !m_Predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;

        public WaitWhile(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting => m_Predicate();
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal static void Clear() => s_Running.Clear();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (owner.destroyed || owner.gameObject.isAsset || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine, methodName = methodName };
            co.stack.Push(routine);
            s_Running.Add(co);
            Advance(co);
            return co;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in s_Running)
            {
                if (co.owner == (object)owner && !co.done && match(co))
                {
                    co.done = true;
                }
            }
        }

        // Resumes every routine whose wait is over; the end-of-frame pass only those waiting for it.
        internal static void Tick(bool endOfFrame)
        {
            int count = s_Running.Count;
            for (int i = 0; i < count; i++)
            {
                Coroutine co = s_Running[i];
                if (co.owner.destroyed)
                {
                    co.done = true;
                }
                if (!co.done && Ready(co, endOfFrame))
                {
                    Advance(co);
                }
            }
            s_Running.RemoveAll(co => co.done);
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (co.wait is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame)
            {
                return false;
            }
            if (co.wait is Coroutine inner)
            {
                return inner.done;
            }
            if (co.wait is AsyncOperation op)
            {
                return op.isDone;
            }
            return Time.frameCount >= co.resumeFrame && Time.s_Time + 1e-5 >= co.until;
        }

        static void Advance(Coroutine co)
        {
            while (true)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    EngineHost.LogException(e);
                    co.done = true;
                    return;
                }
                if (co.done)
                {
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        co.done = true;
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.wait = y;
                co.resumeFrame = Time.frameCount + 1;
                co.until = y is WaitForSeconds w ? Time.s_Time + w.seconds : 0;
                return;
            }
        }
    }

    internal static class Invoker
    {
        sealed class Entry
        {
            public MonoBehaviour owner;
            public string name;
            public MethodInfo method;
            public double due;
            public float rate;
            public bool cancelled;
        }

        static readonly List<Entry> s_Entries = new List<Entry>();

        internal static void Clear() => s_Entries.Clear();

        internal static void Add(MonoBehaviour owner, string name, float time, float rate)
        {
            MethodInfo m = EngineHost.FindMethod(owner.GetType(), name, false);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            s_Entries.Add(new Entry { owner = owner, name = name, method = m, due = Time.s_Time + time, rate = rate });
        }

        internal static void Cancel(MonoBehaviour owner, string name)
        {
            foreach (Entry e in s_Entries)
            {
                if (e.owner == (object)owner && (name == null || e.name == name))
                {
                    e.cancelled = true;
                }
            }
        }

        internal static bool IsInvoking(MonoBehaviour owner, string name)
        {
            return s_Entries.Exists(e => !e.cancelled && e.owner == (object)owner && e.name == name);
        }

        internal static void Tick()
        {
            int count = s_Entries.Count;
            for (int i = 0; i < count; i++)
            {
                Entry e = s_Entries[i];
                if (e.cancelled || Time.s_Time + 1e-5 < e.due)
                {
                    continue;
                }
                if (e.owner.destroyed)
                {
                    e.cancelled = true;
                    continue;
                }
                if (e.rate > 0f)
                {
                    e.due += e.rate;
                }
                else
                {
                    e.cancelled = true;
                }
                EngineHost.Call(e.owner, e.method, null);
            }
            s_Entries.RemoveAll(e => e.cancelled);
        }
    }
}
