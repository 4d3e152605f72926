using UnityEngine;

namespace ZalvoRo
{
    /// <summary>
    /// The game's saved key/value store, kept in PlayerPrefs. Every value is saved as a string,
    /// so a key written with SetInt can be read back with GetString and the other way round.
    /// </summary>
    public static class ArchiveManager
    {
        /// <summary>
        /// A missing key reads as string.Empty, which is what the callers test for.
        /// </summary>
        public static string GetString(string key)
        {
            return PlayerPrefs.GetString(key, string.Empty);
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value ?? string.Empty);
        }

        /// <summary>
        /// A missing or non-numeric value gives defaultValue.
        /// </summary>
        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return int.TryParse(GetString(key), out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString());
        }

        /// <summary>
        /// Saved as "1" or "0"; a missing or other value gives defaultValue.
        /// </summary>
        public static bool GetBoolean(string key, bool defaultValue)
        {
            string value = GetString(key);
            if (value == "1")
            {
                return true;
            }
            if (value == "0")
            {
                return false;
            }
            return defaultValue;
        }

        public static void SetBoolean(string key, bool value)
        {
            SetString(key, value ? "1" : "0");
        }

        /// <summary>
        /// A millisecond time stamp as CommonUtil.GetTimeStamps gives it; 0 when none is saved.
        /// </summary>
        public static long GetTimeByStamps(string key)
        {
            return GetLong(key);
        }

        /// <summary>
        /// Saves a millisecond time stamp; a negative value saves the current time.
        /// </summary>
        public static void SetTime(string key, long value)
        {
            SetString(key, (value < 0 ? CommonUtil.GetTimeStamps() : value).ToString());
        }

        /// <summary>
        /// DateTime ticks; 0 when none are saved.
        /// </summary>
        public static long GetDateTimeTicks(string key)
        {
            return GetLong(key);
        }

        public static void SetDateTimeTicks(string key, long ticks)
        {
            SetString(key, ticks.ToString());
        }

        public static void DeleteKey(string key)
        {
            PlayerPrefs.DeleteKey(key);
        }

        private static long GetLong(string key)
        {
            long value;
            return long.TryParse(GetString(key), out value) ? value : 0L;
        }
    }
}
