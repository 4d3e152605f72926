// Stand-in for UnityEngine.Screen, SleepTimeout and SystemInfo: a portrait phone screen the host may
// resize, and a device id that stays the same for one data folder.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        // A GUID derived from the data folder.
        public static string deviceUniqueIdentifier
        {
            get { return new Guid(MD5.HashData(Encoding.UTF8.GetBytes(Application.persistentDataPath))).ToString(); }
        }
    }
}
