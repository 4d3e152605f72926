// The scenes of the game's build, as the host builds them: each builder creates that scene's root
// objects with the game's components and wires their inspector fields. Scenes are not files here.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Registers every scene the game loads, in build order: the first holds LoadingConfig.
        /// </summary>
        public static void Register()
        {
            EngineHost.ClearScenes();
            EngineHost.RegisterScene("Loading", BuildLoading);
            EngineHost.RegisterScene("LevelMap", BuildLevelMap);
            EngineHost.RegisterScene("Game", BuildGame);
            EngineHost.RegisterScene("Level", BuildLevel);
            EngineHost.RegisterScene("TEST", BuildTest);
        }

        /// <summary>
        /// A root object with a component of the game's.
        /// </summary>
        public static T Root<T>(string name) where T : Component
        {
            GameObject go = new GameObject(name);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        /// <summary>
        /// A child object under parent, with the component asked for.
        /// </summary>
        public static T Child<T>(Component parent, string name) where T : Component
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        /// <summary>
        /// The prefab at a path under src/Resources, as the editor's field holds it.
        /// </summary>
        public static GameObject Prefab(string path)
        {
            GameObject prefab = Resources.Load<GameObject>(path);
            if (prefab == null)
            {
                throw new ArgumentException("no prefab " + path);
            }
            return prefab;
        }

        /// <summary>
        /// Wires the inspector fields that the scene left empty, as a scene made in the editor has
        /// them: each empty GameObject, Transform or component field gets a child of that name with
        /// that component (a game component's own fields wired the same way), an empty array of
        /// those gets `count` children. Fields that hold prefabs are set by the builder first.
        /// </summary>
        public static void Wire(Component component, int count = 3, int depth = 3)
        {
            for (Type type = component.GetType(); type != null && type.Assembly.GetName().Name == "Game"; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
                    {
                        continue;
                    }
                    Type fieldType = field.FieldType;
                    if (fieldType.IsArray && Wirable(fieldType.GetElementType()))
                    {
                        Array array = (Array)field.GetValue(component);
                        if (array == null || array.Length == 0)
                        {
                            array = Array.CreateInstance(fieldType.GetElementType(), count);
                            for (int i = 0; i < count; i++)
                            {
                                array.SetValue(Make(component, field.Name + i, fieldType.GetElementType(), depth), i);
                            }
                            field.SetValue(component, array);
                        }
                    }
                    else if (Wirable(fieldType) && (field.GetValue(component) as UnityEngine.Object) == null)
                    {
                        field.SetValue(component, Make(component, field.Name, fieldType, depth));
                    }
                }
            }
        }

        static bool Wirable(Type type)
        {
            return type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface);
        }

        static object Make(Component parent, string name, Type type, int depth)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            if (type == typeof(GameObject))
            {
                return go;
            }
            Component made = go.GetComponent(type) ?? go.AddComponent(type);
            if (depth > 0 && type.Assembly.GetName().Name == "Game")
            {
                Wire(made, 3, depth - 1);
            }
            return made;
        }
    }
}
