// Stand-in for UnityEngine.Application and its enums: the data folders the host sets, the platform and
// device state the host may change, and OpenURL/Quit recorded instead of carried out.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
    }

    /// <summary>
    /// Only a few languages are listed, numbered from 0 in this order. Unity's SystemLanguage has
    /// many more members, so the numbers of these members differ from Unity's.
    /// </summary>
    public enum SystemLanguage
    {
        Chinese,
        English,
        French,
        German,
        Japanese,
        Korean,
        Portuguese,
        Spanish,
        ChineseSimplified,
        ChineseTraditional,
        Unknown,
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork,
    }

    public static class Application
    {
        static Application()
        {
            // A fresh player starts on the default device state.
            EngineHost.ResetHooks += () =>
            {
                platform = RuntimePlatform.LinuxPlayer;
                systemLanguage = SystemLanguage.English;
                internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
                OpenedUrls.Clear();
                QuitRequested = false;
            };
        }

        private static string dataFolder = Path.Combine(AppContext.BaseDirectory, "PersistentData");

        // Set by EngineHost.Reset.
        internal static void SetPersistentDataPath(string path)
        {
            dataFolder = Path.GetFullPath(path);
            Directory.CreateDirectory(dataFolder);
        }

        public static string persistentDataPath { get { return dataFolder; } }
        /// <summary>
        /// In this stub dataPath is a folder inside persistentDataPath. In Unity it is the game's
        /// own data folder.
        /// </summary>
        public static string dataPath { get { return Path.Combine(dataFolder, "Data"); } }

        /// <summary>
        /// These three values are settable here; in Unity they are read-only.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isEditor { get { return false; } }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string version { get { return "1.0"; } }
        public static string identifier { get { return "com.example.game"; } }
        public static int targetFrameRate { get; set; } = -1;

        // Every URL the game asked to open, in order.
        public static List<string> OpenedUrls = new List<string>();
        public static bool QuitRequested;

        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
        }

        public static void Quit()
        {
            QuitRequested = true;
        }
    }
}
