// Stand-in for UnityEngine.GameObject: a named node with a Transform (or RectTransform) and
// components; activation, tags, component lookup, Find by name/path/tag, SendMessage by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal readonly bool isAsset;
        internal int sceneHandle;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        internal GameObject(string name, bool rect)
        {
            m_Name = name;
            isAsset = EngineHost.CreatingAssets;
            sceneHandle = SceneManagement.SceneManager.ActiveHandle;
            if (!isAsset)
            {
                EngineHost.objects.Add(this);
            }
            Attach(rect ? new RectTransform() : new Transform());
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            if (!isAsset)
            {
                EngineHost.Register(c);
            }
        }

        public Transform transform => (Transform)m_Components[0];

        public GameObject gameObject => this;

        /// <summary>
        /// Any string is stored as a tag, and CompareTag only compares strings; Unity throws when a
        /// tag that is not defined in the tag manager is assigned.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        /// <summary>
        /// Any int is stored as the layer here; Unity rejects layers outside 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public bool CompareTag(string tag) => this.tag == tag;

        // ---- activation ----

        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.m_Parent)
                {
                    if (!t.gameObject.m_ActiveSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        [Obsolete("Use activeSelf, activeInHierarchy and SetActive instead.")]
        public bool active { get => activeInHierarchy; set => SetActive(value); }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            Transform parent = transform.m_Parent;
            m_ActiveSelf = value;
            if (parent == null || parent.gameObject.activeInHierarchy)
            {
                EngineHost.RefreshTree(this);
            }
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            // A destroyed object gives null here, where Unity throws a MissingReferenceException.
            if (destroyed)
            {
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return type == typeof(RectTransform) ? EnsureRect() : null;
            }
            foreach (Type req in RequiredComponents(type))
            {
                if (req == typeof(RectTransform))
                {
                    EnsureRect();
                }
                else if (!typeof(Transform).IsAssignableFrom(req) && !req.IsAbstract && GetComponent(req) == null)
                {
                    AddComponent(req);
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            EngineHost.Refresh(c);
            return c;
        }

        static IEnumerable<Type> RequiredComponents(Type type)
        {
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (CustomAttributeData a in t.GetCustomAttributesData())
                {
                    if (a.AttributeType != typeof(RequireComponent))
                    {
                        continue;
                    }
                    foreach (CustomAttributeTypedArgument arg in a.ConstructorArguments)
                    {
                        if (arg.Value is Type req)
                        {
                            yield return req;
                        }
                    }
                }
            }
        }

        // Replaces the plain Transform by a RectTransform in place, keeping pose and hierarchy.
        internal RectTransform EnsureRect()
        {
            Transform old = transform;
            if (old is RectTransform rect)
            {
                return rect;
            }
            var rt = new RectTransform();
            rt.m_LocalPosition = old.m_LocalPosition;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null)
            {
                List<Transform> siblings = old.m_Parent.m_Children;
                siblings[siblings.IndexOf(old)] = rt;
            }
            rt.m_Children.AddRange(old.m_Children);
            foreach (Transform child in rt.m_Children)
            {
                child.m_Parent = rt;
            }
            old.m_Children.Clear();
            old.destroyed = true;
            rt.m_GameObject = this;
            m_Components[0] = rt;
            if (!isAsset)
            {
                EngineHost.Register(rt);
            }
            return rt;
        }

        public T GetComponent<T>() => GetComponent(typeof(T)) is T t ? t : default;

        public Component GetComponent(Type type)
        {
            // Asking for a RectTransform replaces a plain Transform with one in place, while
            // Unity's GetComponent just returns null.
            if (type == typeof(RectTransform))
            {
                return EnsureRect();
            }
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components)
            {
                if (c.GetType().Name == type || c.GetType().FullName == type)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>() => Convert<T>(GetComponents(typeof(T)));

        public Component[] GetComponents(Type type) => m_Components.FindAll(c => type.IsInstanceOfType(c)).ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            Component[] found = InChildren(typeof(T), includeInactive, true);
            return found.Length > 0 ? (T)(object)found[0] : default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) => Convert<T>(InChildren(typeof(T), includeInactive, false));

        Component[] InChildren(Type type, bool includeInactive, bool firstOnly)
        {
            var found = new List<Component>();
            if (includeInactive || activeInHierarchy)
            {
                Collect(this, type, includeInactive, found, firstOnly);
            }
            return found.ToArray();
        }

        static bool Collect(GameObject go, Type type, bool includeInactive, List<Component> found, bool firstOnly)
        {
            if (!includeInactive && !go.m_ActiveSelf)
            {
                return false;
            }
            foreach (Component c in go.m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    found.Add(c);
                    if (firstOnly)
                    {
                        return true;
                    }
                }
            }
            foreach (Transform child in go.transform.m_Children)
            {
                if (Collect(child.gameObject, type, includeInactive, found, firstOnly))
                {
                    return true;
                }
            }
            return false;
        }

        public T GetComponentInParent<T>()
        {
            T[] all = GetComponentsInParent<T>(false);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var found = new List<Component>();
            for (Transform t = transform; t != null; t = t.m_Parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    found.AddRange(t.gameObject.m_Components.FindAll(c => c is T));
                }
            }
            return Convert<T>(found.ToArray());
        }

        static T[] Convert<T>(Component[] components) => Array.ConvertAll(components, c => (T)(object)c);

        // ---- messages ----

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            if (!Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            bool received = false;
            foreach (GameObject go in Subtree(this))
            {
                if (go.activeInHierarchy)
                {
                    received |= Send(go, methodName, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
            }
        }

        static bool Send(GameObject go, string methodName, object value)
        {
            bool received = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                MethodInfo m = EngineHost.FindMethod(c.GetType(), methodName, true);
                if (m != null && !c.destroyed)
                {
                    received = true;
                    EngineHost.Call(c, m, value);
                }
            }
            return received;
        }

        internal static List<GameObject> Subtree(GameObject root)
        {
            var list = new List<GameObject> { root };
            for (int i = 0; i < list.Count; i++)
            {
                foreach (Transform child in list[i].transform.m_Children)
                {
                    list.Add(child.gameObject);
                }
            }
            return list;
        }

        // ---- find ----

        public static GameObject Find(string name)
        {
            if (name.IndexOf('/') < 0)
            {
                foreach (GameObject go in EngineHost.objects)
                {
                    if (!go.destroyed && go.m_Name == name && go.activeInHierarchy)
                    {
                        return go;
                    }
                }
                return null;
            }
            // A path: "/a/b" starts at a root, "a/b" at any object named a.
            bool rootOnly = name.StartsWith("/");
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            string rest = slash < 0 ? null : path.Substring(slash + 1);
            foreach (GameObject go in EngineHost.objects)
            {
                if (go.destroyed || go.m_Name != first || (rootOnly && go.transform.m_Parent != null))
                {
                    continue;
                }
                Transform t = rest == null ? go.transform : go.transform.Find(rest);
                if (t != null && t.gameObject.activeInHierarchy)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return EngineHost.objects.FindAll(go => !go.destroyed && go.tag == tag && go.activeInHierarchy).ToArray();
        }
    }
}
