// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with persistent
// (inspector-wired) listeners and runtime listeners.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    /// <summary>
    /// Action and event types go up to two and one arguments here, while Unity defines UnityAction
    /// and UnityEvent with up to four arguments.
    /// </summary>
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // One inspector-wired listener: a method of the target called by name.
    [Serializable]
    public class PersistentCall
    {
        public UnityEngine.Object target;
        public string methodName;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        // Persistent calls are serialized, so an Instantiate copy remaps their targets;
        // runtime listeners are not copied, as in Unity.
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] private List<Delegate> m_Runtime;

        private List<PersistentCall> Calls
        {
            get { return m_PersistentCalls ?? (m_PersistentCalls = new List<PersistentCall>()); }
        }

        private List<Delegate> Runtime
        {
            get { return m_Runtime ?? (m_Runtime = new List<Delegate>()); }
        }

        // Used by the prefab loader for listeners wired in the editor.
        internal void AddPersistentListener(UnityEngine.Object target, string methodName)
        {
            Calls.Add(new PersistentCall { target = target, methodName = methodName });
        }

        public int GetPersistentEventCount()
        {
            return Calls.Count;
        }

        public string GetPersistentMethodName(int index)
        {
            return Calls[index].methodName;
        }

        public UnityEngine.Object GetPersistentTarget(int index)
        {
            return Calls[index].target;
        }

        public void RemoveAllListeners()
        {
            Runtime.Clear();
        }

        protected void AddDelegate(Delegate d)
        {
            Runtime.Add(d);
        }

        protected void RemoveDelegate(Delegate d)
        {
            Runtime.Remove(d);
        }

        protected Delegate[] RuntimeSnapshot()
        {
            return Runtime.ToArray();
        }

        // Called first on Invoke, over a snapshot; runtime listeners follow, as in Unity.
        protected void InvokePersistent(object[] args)
        {
            foreach (PersistentCall call in Calls.ToArray())
            {
                if (call.target == null || string.IsNullOrEmpty(call.methodName))
                {
                    continue;
                }
                MethodInfo m = FindMethod(call.target.GetType(), call.methodName, args);
                if (m == null)
                {
                    Debug.LogError("UnityEvent: no method " + call.methodName + " on " + call.target.GetType().Name);
                    continue;
                }
                try
                {
                    m.Invoke(call.target, m.GetParameters().Length == 0 ? null : args);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        // A method with no parameters, or with the event's arguments.
        private static MethodInfo FindMethod(Type type, string name, object[] args)
        {
            // Only a method with no parameters or one that takes the event's single argument is
            // found here. Unity's persistent calls can also pass a fixed int, float, string, bool
            // or object argument set in the inspector, which this stub cannot do.
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != name)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0)
                    {
                        return m;
                    }
                    if (ps.Length == args.Length && ps.Length == 1
                        && (args[0] == null || ps[0].ParameterType.IsInstanceOfType(args[0])))
                    {
                        return m;
                    }
                }
            }
            return null;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveDelegate(call);
        }

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (Delegate d in RuntimeSnapshot())
            {
                ((UnityAction)d)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveDelegate(call);
        }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (Delegate d in RuntimeSnapshot())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }
}
