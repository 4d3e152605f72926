// The stand-in's own prefab format (no Unity counterpart; Unity stores prefabs in its asset
// database). A .prefab file is JSON:
//   {"name":..., "active":true, "tag":..., "layer":0,
//    "components":[{"type":"Ns.Type","fields":{...}}], "children":[ ...same shape... ]}
// Field values: plain JSON for data (numbers, strings, bools, enums by name or number, arrays,
// List<T>, structs and [Serializable] classes as objects, e.g. Vector3 {"x":..,"y":..,"z":..},
// Color {"r":..,"g":..,"b":..,"a":..}); "@child/path" for a GameObject or component of this prefab
// ("@" is the root; the component is picked by the field's type); "res:Path/In/Resources" for an
// asset; for a UnityEvent (a Button's onClick), an array of "@path:ComponentType.Method" listeners.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class PrefabLoader
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        // Builds the prefab as an asset: outside every scene, no script messages.
        internal static Object Load(string file)
        {
            bool wasCreating = EngineHost.CreatingAssets;
            EngineHost.CreatingAssets = true;
            try
            {
                var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), options))
                {
                    // All objects and components first, then the fields, so that references resolve.
                    var fields = new List<KeyValuePair<Component, JsonElement>>();
                    GameObject root = Build(doc.RootElement, null, fields, Path.GetFileNameWithoutExtension(file));
                    foreach (KeyValuePair<Component, JsonElement> entry in fields)
                    {
                        foreach (JsonProperty p in entry.Value.EnumerateObject())
                        {
                            SetMember(entry.Key, p.Name, p.Value, root, file);
                        }
                    }
                    return root;
                }
            }
            finally
            {
                EngineHost.CreatingAssets = wasCreating;
            }
        }

        private static GameObject Build(JsonElement node, Transform parent, List<KeyValuePair<Component, JsonElement>> fields, string defaultName)
        {
            var go = new GameObject(node.TryGetProperty("name", out JsonElement name) ? name.GetString() : defaultName);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            if (node.TryGetProperty("tag", out JsonElement tag))
            {
                go.tag = tag.GetString();
            }
            if (node.TryGetProperty("layer", out JsonElement layer))
            {
                go.layer = layer.GetInt32();
            }
            if (node.TryGetProperty("components", out JsonElement components))
            {
                // Components added for a [RequireComponent] are taken by the entry of their type.
                var listed = new List<Component>();
                foreach (JsonElement entry in components.EnumerateArray())
                {
                    Type type = FindType(entry.GetProperty("type").GetString());
                    // Transform is the object's own; a RectTransform replaces it.
                    Component c = type == typeof(Transform) ? go.transform
                        : type == typeof(RectTransform) ? go.AddComponent(type)
                        : Array.Find(go.GetComponents<Component>(), e => e.GetType() == type && !listed.Contains(e)) ?? go.AddComponent(type);
                    listed.Add(c);
                    if (entry.TryGetProperty("fields", out JsonElement f))
                    {
                        fields.Add(new KeyValuePair<Component, JsonElement>(c, f));
                    }
                }
            }
            if (node.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray())
                {
                    Build(child, go.transform, fields, "GameObject");
                }
            }
            if (node.TryGetProperty("active", out JsonElement active))
            {
                go.SetActive(active.GetBoolean());
            }
            return go;
        }

        // A type by full name in any loaded assembly, or by its short name.
        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type found))
            {
                return found;
            }
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly a in assemblies)
            {
                found = found ?? a.GetType(name);
            }
            foreach (Assembly a in found == null ? assemblies : new Assembly[0])
            {
                Type[] all;
                try
                {
                    all = a.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    all = e.Types;
                }
                found = found ?? Array.Find(all, t => t != null && t.Name == name);
            }
            types[name] = found ?? throw new InvalidDataException("prefab: unknown type " + name);
            return found;
        }

        // Sets a field (any access level, base classes too) or a settable property.
        private static void SetMember(object target, string name, JsonElement value, GameObject root, string file)
        {
            // Unlike Unity's serializer, which fills only public or [SerializeField] fields, this
            // sets a field of any access level, and also a settable property, searching the type
            // first and then each base class in turn, so the first member found with that name
            // takes the value.
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Members);
                if (f != null)
                {
                    f.SetValue(target, Convert(value, f.FieldType, f.GetValue(target), root, file));
                    return;
                }
                PropertyInfo p = t.GetProperty(name, Members);
                if (p != null && p.CanWrite)
                {
                    p.SetValue(target, Convert(value, p.PropertyType, p.CanRead ? p.GetValue(target) : null, root, file));
                    return;
                }
            }
            throw new InvalidDataException(file + ": " + target.GetType().Name + " has no member " + name);
        }

        private static object Convert(JsonElement v, Type type, object current, GameObject root, string file)
        {
            // A JSON null gives null for every type here, whereas Unity's serializer never leaves
            // a [Serializable] class field null and gives it a new instance instead.
            if (v.ValueKind == JsonValueKind.Null)
            {
                return null;
            }
            string s = v.ValueKind == JsonValueKind.String ? v.GetString() : null;
            if (typeof(UnityEventBase).IsAssignableFrom(type))
            {
                var e = (UnityEventBase)(current ?? Activator.CreateInstance(type, true));
                foreach (JsonElement listener in v.EnumerateArray())
                {
                    // "@path:Ns.Type.Method": the method after the last dot.
                    string text = listener.GetString();
                    int colon = text.LastIndexOf(':');
                    int dot = text.LastIndexOf('.');
                    Type targetType = FindType(text.Substring(colon + 1, dot - colon - 1));
                    e.AddPersistentListener((Object)Reference(text.Substring(0, colon), targetType, root, file), text.Substring(dot + 1));
                }
                return e;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (s != null && s.StartsWith("res:", StringComparison.Ordinal))
                {
                    return Resources.Load(s.Substring(4), type) ?? throw new InvalidDataException(file + ": no asset " + s);
                }
                return Reference(s, type, root, file);
            }
            if (type == typeof(string))
            {
                return s ?? v.GetRawText();
            }
            if (type.IsEnum)
            {
                return s != null ? Enum.Parse(type, s) : Enum.ToObject(type, v.GetInt64());
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                return v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False
                    ? v.GetBoolean()
                    : System.Convert.ChangeType(v.GetDouble(), type, System.Globalization.CultureInfo.InvariantCulture);
            }
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(type.GetElementType(), v.GetArrayLength());
                int i = 0;
                foreach (JsonElement item in v.EnumerateArray())
                {
                    array.SetValue(Convert(item, type.GetElementType(), null, root, file), i++);
                }
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement item in v.EnumerateArray())
                {
                    list.Add(Convert(item, type.GetGenericArguments()[0], null, root, file));
                }
                return list;
            }
            // A struct or a serializable class, member by member; an unset Color alpha stays 1.
            object obj = type == typeof(Color) ? Color.white
                : type.IsValueType || type.GetConstructor(Members & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : RuntimeHelpers.GetUninitializedObject(type);
            foreach (JsonProperty p in v.EnumerateObject())
            {
                SetMember(obj, p.Name, p.Value, root, file);
            }
            return obj;
        }

        // "@a/b" inside the prefab, as a GameObject or as its component of the wanted type.
        private static object Reference(string path, Type type, GameObject root, string file)
        {
            if (path == null || !path.StartsWith("@", StringComparison.Ordinal))
            {
                throw new InvalidDataException(file + ": expected \"@path\" or \"res:path\" for a " + type.Name + ", got " + path);
            }
            path = path.Substring(1);
            Transform t = path == "" || path == "." ? root.transform : root.transform.Find(path);
            if (t == null)
            {
                throw new InvalidDataException(file + ": no object at @" + path);
            }
            if (type.IsAssignableFrom(typeof(GameObject)))
            {
                return t.gameObject;
            }
            return t.GetComponent(type) ?? throw new InvalidDataException(file + ": no " + type.Name + " at @" + path);
        }
    }
}
