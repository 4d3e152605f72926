// Stand-in for UnityEngine.SceneManagement: scenes are not files but builders the host registers
// (EngineHost.RegisterScene); LoadScene swaps the scene's objects and raises the scene events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        internal int handle;

        internal Scene(int handle)
        {
            this.handle = handle;
        }

        public string name => SceneManager.Info(handle).name;

        public int buildIndex => SceneManager.Info(handle).index;

        public bool isLoaded => handle != 0 && (handle == SceneManager.ActiveHandle || handle == SceneManager.DontDestroyHandle);

        public bool IsValid() => handle != 0;

        public GameObject[] GetRootGameObjects()
        {
            int h = handle;
            return EngineHost.objects.FindAll(go => !go.destroyed && go.transform.m_Parent == null && go.sceneHandle == h).ToArray();
        }
    }

    public class SceneManager
    {
        internal const int DontDestroyHandle = 1;
        internal static int ActiveHandle = 2;
        static int s_NextHandle = 3;
        static readonly Dictionary<int, (string name, int index)> s_Scenes = new Dictionary<int, (string, int)>();
        internal static readonly List<(string name, Action build)> s_Builders = new List<(string, Action)>();
        static string s_Pending;
        static bool s_Loading;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static int sceneCountInBuildSettings => s_Builders.Count;

        internal static (string name, int index) Info(int handle)
        {
            if (handle == DontDestroyHandle)
            {
                return ("DontDestroyOnLoad", -1);
            }
            return s_Scenes.TryGetValue(handle, out var info) ? info : ("", -1);
        }

        public static Scene GetActiveScene() => new Scene(ActiveHandle);

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= s_Builders.Count)
            {
                throw new ArgumentException("Scene with build index " + sceneBuildIndex + " is not registered.");
            }
            LoadScene(s_Builders[sceneBuildIndex].name);
        }

        public static void LoadScene(string sceneName)
        {
            // An unknown scene throws here, while Unity logs an error and keeps the current scene.
            if (s_Builders.FindIndex(b => b.name == sceneName) < 0)
            {
                throw new ArgumentException("Scene '" + sceneName + "' has no registered builder.");
            }
            // Outside a frame this stub builds the scene at once, before LoadScene returns,
            // whereas Unity never completes a LoadScene within the same call but finishes it at
            // the start of the next frame.
            if (EngineHost.InFrame || s_Loading)
            {
                s_Pending = sceneName;
            }
            else
            {
                Load(sceneName);
            }
        }

        // Carries out a load requested inside the last frame.
        internal static void LoadPending()
        {
            string name = s_Pending;
            s_Pending = null;
            if (name != null)
            {
                Load(name);
            }
        }

        static void Load(string sceneName)
        {
            int index = s_Builders.FindIndex(b => b.name == sceneName);
            if (index < 0)
            {
                throw new ArgumentException("Scene '" + sceneName + "' has no registered builder.");
            }
            s_Loading = true;
            try
            {
                Scene old = GetActiveScene();
                foreach (GameObject go in EngineHost.objects.ToArray())
                {
                    if (!go.destroyed && go.transform.m_Parent == null && go.sceneHandle != DontDestroyHandle)
                    {
                        EngineHost.DestroyNow(go);
                    }
                }
                EngineHost.Compact();
                ActiveHandle = s_NextHandle++;
                s_Scenes[ActiveHandle] = (sceneName, index);
                Time.s_LevelLoad = Time.s_Time;
                // As Unity loads a whole scene before Awake: activation waits for the builder.
                EngineHost.Deferring = true;
                try
                {
                    s_Builders[index].build();
                }
                finally
                {
                    EngineHost.Deferring = false;
                }
                EngineHost.FlushDeferred();
                Scene scene = GetActiveScene();
                Raise(sceneLoaded, scene, LoadSceneMode.Single);
                Raise(activeSceneChanged, old, scene);
            }
            finally
            {
                s_Loading = false;
            }
        }

        // Each handler runs on its own: an exception is logged, as Unity does.
        static void Raise<T1, T2>(UnityAction<T1, T2> handlers, T1 a, T2 b)
        {
            if (handlers == null)
            {
                return;
            }
            foreach (UnityAction<T1, T2> h in handlers.GetInvocationList())
            {
                try
                {
                    h(a, b);
                }
                catch (Exception e)
                {
                    EngineHost.LogException(e);
                }
            }
        }

        internal static void Reset(bool clearBuilders)
        {
            s_Scenes.Clear();
            s_Pending = null;
            s_Loading = false;
            sceneLoaded = null;
            activeSceneChanged = null;
            ActiveHandle = s_NextHandle++;
            if (clearBuilders)
            {
                s_Builders.Clear();
            }
        }
    }
}
