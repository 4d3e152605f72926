// The stand-in's own player loop (no Unity counterpart): the host registers scene builders and steps
// frames; each frame raises the script messages by reflection as the Unity player would (Awake,
// OnEnable, Start, Update, coroutines, Invokes, tweens, LateUpdate, end of frame, OnGUI, destroys).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        sealed class Messages
        {
            /// <summary>
            /// No FixedUpdate is looked up or raised, so scripts that rely on it never run here,
            /// unlike Unity's player loop.
            /// </summary>
            public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable, OnDestroy, Focus, Pause, Quit;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();        // scene objects, creation order
        internal static readonly List<Component> components = new List<Component>();
        static readonly List<(Component c, MethodInfo m)> s_Update = new List<(Component, MethodInfo)>();
        static readonly List<(Component c, MethodInfo m)> s_LateUpdate = new List<(Component, MethodInfo)>();
        static readonly List<(Component c, MethodInfo m)> s_OnGUI = new List<(Component, MethodInfo)>();
        static readonly List<Component> s_StartQueue = new List<Component>();
        static readonly List<Component> s_Deferred = new List<Component>();
        static readonly List<(Object obj, double due)> s_Destroys = new List<(Object, double)>();
        static readonly Dictionary<Type, Messages> s_Messages = new Dictionary<Type, Messages>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> s_Methods = new Dictionary<(Type, string, bool), MethodInfo>();
        static readonly Comparison<Component> s_ByCreation = (a, b) => a.GetInstanceID().CompareTo(b.GetInstanceID());
        static bool s_Silent, s_Dirty;

        // Set by the prefab loader while it builds assets: those objects live outside every scene.
        internal static bool CreatingAssets;
        internal static bool Deferring;
        internal static bool InFrame;

        /// <summary>
        /// Each step passes this fixed amount to Time.Advance, whereas Unity's frame time follows
        /// the real clock.
        /// </summary>
        public static float FrameTime = 0.02f;

        public static event Action ResetHooks;

        public static event Action TweenUpdate;

        // ---- host API ----

        public static void Reset(string dataPath)
        {
            s_Silent = true;
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.m_Parent == null)
                {
                    DestroyNow(go);
                }
            }
            s_Silent = false;
            objects.Clear();
            components.Clear();
            s_Update.Clear();
            s_LateUpdate.Clear();
            s_OnGUI.Clear();
            s_StartQueue.Clear();
            s_Deferred.Clear();
            s_Destroys.Clear();
            Coroutines.Clear();
            Invoker.Clear();
            SceneManager.Reset(false);
            Time.Reset();
            CreatingAssets = Deferring = InFrame = false;
            Application.SetPersistentDataPath(dataPath);
            PlayerPrefs.Reload();
            ResetHooks?.Invoke();
        }

        public static void ClearScenes() => SceneManager.s_Builders.Clear();

        // The first registered scene gets build index 0.
        public static void RegisterScene(string name, Action build)
        {
            int i = SceneManager.s_Builders.FindIndex(b => b.name == name);
            if (i >= 0)
            {
                SceneManager.s_Builders[i] = (name, build);
            }
            else
            {
                SceneManager.s_Builders.Add((name, build));
            }
        }

        public static string[] SceneNames => SceneManager.s_Builders.ConvertAll(b => b.name).ToArray();

        public static IEnumerable<GameObject> SceneObjects
        {
            get
            {
                var list = objects.FindAll(go => !go.destroyed && go.transform.m_Parent == null);
                for (int i = 0; i < list.Count; i++)
                {
                    foreach (Transform child in list[i].transform.m_Children)
                    {
                        list.Add(child.gameObject);
                    }
                }
                return list;
            }
        }

        public static void Run(float seconds)
        {
            double end = Time.s_Unscaled + seconds - 1e-6;
            while (Time.s_Unscaled < end)
            {
                Step();
            }
        }

        public static void Step()
        {
            if (InFrame)
            {
                throw new InvalidOperationException("EngineHost.Step called inside a frame.");
            }
            InFrame = true;
            try
            {
                Time.Advance(FrameTime);
                FlushDeferred();
                RunStarts();
                RunPhase(s_Update);
                Coroutines.Tick(false);
                Invoker.Tick();
                try
                {
                    TweenUpdate?.Invoke();
                }
                catch (Exception e)
                {
                    LogException(e);
                }
                RunPhase(s_LateUpdate);
                Coroutines.Tick(true);
                // OnGUI is called once per step here; Unity calls it several times a frame, once
                // for each GUI event such as layout and repaint.
                RunPhase(s_OnGUI);
                RunDestroys();
            }
            finally
            {
                InFrame = false;
            }
            SceneManager.LoadPending();
        }

        public static void ApplicationPause(bool paused) => RaiseAll(m => m.Pause, paused);

        public static void ApplicationFocus(bool focused) => RaiseAll(m => m.Focus, focused);

        public static void ApplicationQuit() => RaiseAll(m => m.Quit, null);

        // ---- lifecycle ----

        internal static void Register(Component c)
        {
            components.Add(c);
            Messages m = MessagesOf(c.GetType());
            if (m.Update != null)
            {
                s_Update.Add((c, m.Update));
            }
            if (m.LateUpdate != null)
            {
                s_LateUpdate.Add((c, m.LateUpdate));
            }
            if (m.OnGUI != null)
            {
                s_OnGUI.Add((c, m.OnGUI));
            }
        }

        // Brings a component's Awake/OnEnable/OnDisable state in line with its object's activation.
        internal static void Refresh(Component c)
        {
            GameObject go = c.m_GameObject;
            if (c.destroyed || c.dying || go.isAsset)
            {
                return;
            }
            bool active = go.activeInHierarchy;
            if (!active && c is MonoBehaviour mb)
            {
                Coroutines.Stop(mb, co => true);
            }
            bool enable = active && c.IsEnabledFlag;
            if (Deferring && ((active && !c.awoken) || (enable && !c.enabledState)))
            {
                if (!c.deferred)
                {
                    c.deferred = true;
                    s_Deferred.Add(c);
                }
                return;
            }
            Messages m = MessagesOf(c.GetType());
            if (active && !c.awoken)
            {
                c.awoken = true;
                Call(c, m.Awake, null);
                if (c.destroyed || c.dying)
                {
                    return;
                }
                enable = go.activeInHierarchy && c.IsEnabledFlag;
            }
            if (enable && !c.enabledState)
            {
                c.enabledState = true;
                if (!c.started && !c.startQueued)
                {
                    c.startQueued = true;
                    s_StartQueue.Add(c);
                }
                Call(c, m.OnEnable, null);
            }
            else if (!enable && c.enabledState)
            {
                c.enabledState = false;
                Call(c, m.OnDisable, null);
            }
        }

        internal static void RefreshTree(GameObject root)
        {
            foreach (GameObject go in GameObject.Subtree(root))
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    Refresh(c);
                }
            }
        }

        // Awake/OnEnable held back while a scene builder ran, in creation order.
        internal static void FlushDeferred()
        {
            if (Deferring || s_Deferred.Count == 0)
            {
                return;
            }
            Component[] list = s_Deferred.ToArray();
            s_Deferred.Clear();
            Array.Sort(list, s_ByCreation);
            foreach (Component c in list)
            {
                c.deferred = false;
                Refresh(c);
            }
        }

        static void RunStarts()
        {
            while (s_StartQueue.Count > 0)
            {
                Component[] batch = s_StartQueue.ToArray();
                s_StartQueue.Clear();
                Array.Sort(batch, s_ByCreation);
                foreach (Component c in batch)
                {
                    c.startQueued = false;
                    if (c.destroyed || c.started || !c.enabledState)
                    {
                        continue;
                    }
                    c.started = true;
                    object result = Call(c, MessagesOf(c.GetType()).Start, null);
                    if (result is IEnumerator routine && c is MonoBehaviour mb && !mb.destroyed)
                    {
                        Coroutines.Start(mb, routine, null);
                    }
                }
            }
        }

        static void RunPhase(List<(Component c, MethodInfo m)> list)
        {
            int count = list.Count;
            for (int i = 0; i < count; i++)
            {
                Component c = list[i].c;
                if (!c.destroyed && c.enabledState && c.started)
                {
                    Call(c, list[i].m, null);
                }
            }
        }

        static void RaiseAll(Func<Messages, MethodInfo> pick, object arg)
        {
            foreach (Component c in components.ToArray())
            {
                MethodInfo m = pick(MessagesOf(c.GetType()));
                if (m != null && !c.destroyed && c.m_GameObject.activeInHierarchy)
                {
                    Call(c, m, arg);
                }
            }
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float t) => s_Destroys.Add((obj, Time.s_Time + t));

        static void RunDestroys()
        {
            var due = new List<Object>();
            s_Destroys.RemoveAll(e =>
            {
                bool now = e.due <= Time.s_Time + 1e-5;
                if (now)
                {
                    due.Add(e.obj);
                }
                return now;
            });
            foreach (Object obj in due)
            {
                DestroyNow(obj);
            }
            Compact();
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj) || obj.dying)
            {
                return;
            }
            if (obj is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component c)
            {
                c.dying = true;
                if (!s_Silent)
                {
                    RaiseGone(c, true);
                    RaiseGone(c, false);
                }
                c.destroyed = true;
                c.m_GameObject.m_Components.Remove(c);
                s_Dirty = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        // A GameObject goes with its children: OnDisable for all of them, then OnDestroy.
        static void DestroyGameObject(GameObject root)
        {
            List<GameObject> tree = GameObject.Subtree(root);
            foreach (GameObject go in tree)
            {
                go.dying = true;
                foreach (Component c in go.m_Components)
                {
                    c.dying = true;
                }
            }
            if (!s_Silent && !root.isAsset)
            {
                foreach (bool disable in new[] { true, false })
                {
                    foreach (GameObject go in tree)
                    {
                        foreach (Component c in go.m_Components.ToArray())
                        {
                            RaiseGone(c, disable);
                        }
                    }
                }
            }
            foreach (GameObject go in tree)
            {
                go.destroyed = true;
                foreach (Component c in go.m_Components)
                {
                    c.destroyed = true;
                }
            }
            root.transform.m_Parent?.m_Children.Remove(root.transform);
            s_Dirty = true;
        }

        static void RaiseGone(Component c, bool disable)
        {
            if (disable)
            {
                if (c is MonoBehaviour mb)
                {
                    Coroutines.Stop(mb, co => true);
                }
                if (c.enabledState)
                {
                    c.enabledState = false;
                    Call(c, MessagesOf(c.GetType()).OnDisable, null);
                }
            }
            else if (c.awoken)
            {
                Call(c, MessagesOf(c.GetType()).OnDestroy, null);
            }
        }

        internal static void Compact()
        {
            if (!s_Dirty)
            {
                return;
            }
            s_Dirty = false;
            objects.RemoveAll(go => go.destroyed);
            components.RemoveAll(c => c.destroyed);
            s_Update.RemoveAll(e => e.c.destroyed);
            s_LateUpdate.RemoveAll(e => e.c.destroyed);
            s_OnGUI.RemoveAll(e => e.c.destroyed);
        }

        // ---- reflection ----

        static Messages MessagesOf(Type type)
        {
            if (!s_Messages.TryGetValue(type, out Messages m))
            {
                m = new Messages
                {
                    Awake = FindMethod(type, "Awake", false),
                    OnEnable = FindMethod(type, "OnEnable", false),
                    Start = FindMethod(type, "Start", false),
                    Update = FindMethod(type, "Update", false),
                    LateUpdate = FindMethod(type, "LateUpdate", false),
                    OnGUI = FindMethod(type, "OnGUI", false),
                    OnDisable = FindMethod(type, "OnDisable", false),
                    OnDestroy = FindMethod(type, "OnDestroy", false),
                    Focus = FindMethod(type, "OnApplicationFocus", true),
                    Pause = FindMethod(type, "OnApplicationPause", true),
                    Quit = FindMethod(type, "OnApplicationQuit", false)
                };
                s_Messages[type] = m;
            }
            return m;
        }

        // A method of any access declared on the type or a base, taking no argument (or one, if allowed).
        internal static MethodInfo FindMethod(Type type, string name, bool allowArgument)
        {
            var key = (type, name, allowArgument);
            if (s_Methods.TryGetValue(key, out MethodInfo found))
            {
                return found;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; found == null && t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    int n = m.GetParameters().Length;
                    if (m.Name == name && !m.IsGenericMethodDefinition && (n == 0 || (n == 1 && allowArgument)))
                    {
                        found = m;
                        break;
                    }
                }
            }
            s_Methods[key] = found;
            return found;
        }

        // Calls a script method; an exception is logged and the loop goes on, as in Unity.
        internal static object Call(Component c, MethodInfo m, object arg)
        {
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (Exception e)
            {
                LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e);
                return null;
            }
        }

        internal static void LogException(Exception e) => Debug.LogException(e);
    }
}
