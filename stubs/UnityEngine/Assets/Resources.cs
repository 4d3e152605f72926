// Stand-in for UnityEngine.Resources: assets loaded by path from the output's Resources folder.
// <root>/<path>.<ext>: .json/.txt/.bytes/.csv/.xml -> TextAsset; .png/.jpg -> Texture2D or Sprite
// (a blank 64x64 placeholder, not decoded); .wav/.ogg/.mp3 -> AudioClip; .prefab -> GameObject
// (see PrefabLoader). Each asset is loaded once per run (EngineHost.Reset starts afresh).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] textExts = { ".json", ".txt", ".bytes", ".csv", ".xml" };
        private static readonly string[] imageExts = { ".png", ".jpg" };
        private static readonly string[] audioExts = { ".wav", ".ogg", ".mp3" };
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        // The host may point this elsewhere.
        public static string RootPath = Path.Combine(AppContext.BaseDirectory, "Resources");

        static Resources()
        {
            EngineHost.ResetHooks += cache.Clear;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        // Null when no asset of that type is at the path.
        public static Object Load(string path, Type systemTypeInstance)
        {
            string basePath = Path.Combine(RootPath, path);
            foreach (string ext in textExts)
            {
                if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) && File.Exists(basePath + ext))
                {
                    return Cached(basePath + ext, f => new TextAsset(Path.GetFileName(path), File.ReadAllBytes(f)));
                }
            }
            foreach (string ext in imageExts)
            {
                if (!File.Exists(basePath + ext))
                {
                    continue;
                }
                Texture2D texture = (Texture2D)Cached(basePath + ext, f => new Texture2D(64, 64) { name = Path.GetFileName(path) });
                // A Sprite is made from any image file in this stub, unlike Unity, where
                // Load<Sprite> gives null unless the texture was imported as a sprite.
                if (systemTypeInstance == typeof(Sprite))
                {
                    return Cached(basePath + ext + "#sprite", f =>
                    {
                        Sprite s = Sprite.Create(texture, new Rect(0f, 0f, 64f, 64f), new Vector2(0.5f, 0.5f));
                        s.name = texture.name;
                        return s;
                    });
                }
                if (systemTypeInstance.IsAssignableFrom(typeof(Texture2D)))
                {
                    return texture;
                }
            }
            foreach (string ext in audioExts)
            {
                if (systemTypeInstance.IsAssignableFrom(typeof(AudioClip)) && File.Exists(basePath + ext))
                {
                    return Cached(basePath + ext, f => new AudioClip { name = Path.GetFileName(path) });
                }
            }
            if (File.Exists(basePath + ".prefab"))
            {
                GameObject go = (GameObject)Cached(basePath + ".prefab", PrefabLoader.Load);
                if (systemTypeInstance.IsAssignableFrom(typeof(GameObject)))
                {
                    return go;
                }
                if (typeof(Component).IsAssignableFrom(systemTypeInstance))
                {
                    return go.GetComponent(systemTypeInstance);
                }
            }
            return null;
        }

        private static Object Cached(string key, Func<string, Object> load)
        {
            if (!cache.TryGetValue(key, out Object asset) || asset == null)
            {
                asset = load(key);
                cache[key] = asset;
            }
            return asset;
        }
    }
}
