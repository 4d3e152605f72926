// Stand-in for UnityEngine.Object: names, instance ids, Unity's fake-null comparison, Instantiate
// (deep copy of a GameObject tree with serialized fields remapped), Destroy and the Find* lookups.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        int m_Id = ++s_NextId;
        internal string m_Name = "";
        internal bool destroyed;   // gone: compares equal to null
        internal bool dying;       // OnDisable/OnDestroy being raised

        public string name { get => GetName(); set => SetName(value); }

        internal virtual string GetName() => m_Name;
        internal virtual void SetName(string value) => m_Name = value;

        public int GetInstanceID() => m_Id;

        internal static bool IsAlive(Object o) => (object)o != null && !o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aa = IsAlive(a), ba = IsAlive(b);
            if (!aa || !ba)
            {
                return aa == ba;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => IsAlive(o);

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return !IsAlive(this);
            }
            return other is Object o && this == o;
        }

        public override int GetHashCode() => m_Id;

        public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";

        // ---- Instantiate ----

        enum Pose { SourceWorld, SourceLocal, Given }

        public static Object Instantiate(Object original) => Clone(original, null, Pose.SourceWorld, default, default);

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, Pose.SourceWorld, default, default);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, Pose.SourceLocal, default, default);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Clone(original, parent, worldPositionStays ? Pose.SourceWorld : Pose.SourceLocal, default, default);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, null, Pose.Given, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, Pose.Given, position, rotation);
        }

        static Object Clone(Object original, Transform parent, Pose pose, Vector3 position, Quaternion rotation)
        {
            if (!IsAlive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // A plain asset (material, sprite, ...): a shallow copy with a new id.
                Object copy = (Object)original.MemberwiseClone();
                copy.m_Id = ++s_NextId;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(src, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map, 0);
                }
            }
            root.m_Name = src.name + "(Clone)";
            Transform t = root.transform;
            if (parent != null)
            {
                t.SetParent(parent, false);
            }
            if (pose == Pose.SourceWorld)
            {
                t.position = src.transform.position;
                t.rotation = src.transform.rotation;
            }
            else if (pose == Pose.Given)
            {
                t.position = position;
                t.rotation = rotation;
            }
            // The root was built inactive so nothing woke before its fields were set.
            root.m_ActiveSelf = src.m_ActiveSelf;
            if (root.activeInHierarchy)
            {
                EngineHost.RefreshTree(root);
            }
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parentCopy, Dictionary<Object, Object> map)
        {
            Transform st = src.transform;
            var go = new GameObject(src.name, st is RectTransform);
            go.m_ActiveSelf = parentCopy != null && src.m_ActiveSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            Transform t = go.transform;
            t.m_LocalPosition = st.m_LocalPosition;
            t.m_LocalRotation = st.m_LocalRotation;
            t.m_LocalScale = st.m_LocalScale;
            if (parentCopy != null)
            {
                t.m_Parent = parentCopy;
                parentCopy.m_Children.Add(t);
            }
            map[src] = go;
            map[st] = t;
            for (int i = 1; i < src.m_Components.Count; i++)
            {
                Component c = src.m_Components[i];
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.m_Children.ToArray())
            {
                CopyTree(child.gameObject, t, map);
            }
            return go;
        }

        static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();

        // Unity's serialization rule: instance fields that are public or [SerializeField], not
        // [NonSerialized], not readonly/const.
        static List<FieldInfo> SerializedFields(Type type)
        {
            if (s_Fields.TryGetValue(type, out List<FieldInfo> list))
            {
                return list;
            }
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                    {
                        list.Add(f);
                    }
                }
            }
            s_Fields[type] = list;
            return list;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                if (TryCopy(f.GetValue(src), map, depth, out object value))
                {
                    f.SetValue(dst, value);
                }
            }
        }

        static bool TryCopy(object v, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = v;
            if (v == null || v is string || v is ValueType)
            {
                return true;
            }
            if (v is Delegate)
            {
                return false;
            }
            if (v is Object o)
            {
                if (map.TryGetValue(o, out Object mapped))
                {
                    result = mapped;
                }
                return true;
            }
            Type type = v.GetType();
            if (v is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    if (TryCopy(array.GetValue(i), map, depth, out object e))
                    {
                        copy.SetValue(e, i);
                    }
                }
                result = copy;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)v)
                {
                    list.Add(TryCopy(item, map, depth, out object e) ? e : null);
                }
                result = list;
                return true;
            }
            bool serializable = type.IsDefined(typeof(SerializableAttribute), false)
                && type.Assembly != typeof(object).Assembly && depth < 10;
            if (!serializable)
            {
                return false;
            }
            object obj = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(v, obj, map, depth + 1);
            result = obj;
            return true;
        }

        // ---- Destroy ----

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (IsAlive(obj))
            {
                EngineHost.ScheduleDestroy(obj, t);
            }
        }

        public static void DestroyObject(Object obj) => Destroy(obj, 0f);

        public static void DestroyObject(Object obj, float t) => Destroy(obj, t);

        public static void DestroyImmediate(Object obj)
        {
            if (IsAlive(obj))
            {
                EngineHost.DestroyNow(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                // Unity applies DontDestroyOnLoad only to a root GameObject and warns for one that
                // has a parent; this stub instead marks the root of the hierarchy, so the whole
                // tree is kept.
                go.transform.root.gameObject.sceneHandle = SceneManagement.SceneManager.DontDestroyHandle;
            }
        }

        // ---- Find ----

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type)
        {
            foreach (Component c in EngineHost.components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy)
                {
                    return c;
                }
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (Component c in EngineHost.components)
            {
                if (!c.destroyed && c is T t && c.gameObject.activeInHierarchy)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }
    }
}
