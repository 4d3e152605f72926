/*
 * Static helpers shared across the game. They load a network-failure popup, check reachability and
 * hold a shared map from target key to TargetItemUI. They also convert between local DateTime and
 * millisecond timestamps, split long log text, switch GameObjects only on a real change, quit
 * through the Android activity and lock the map scroll view. SetTargetItemDic must run before the
 * two target lookups, since those use the map directly.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace ZalvoRo
{
    public class CommonUtil : MonoBehaviour
    {
        /// <summary>
        /// Null until SetTargetItemDic assigns it. Both lookups call ContainsKey on it without a
        /// null check.
        /// </summary>
        private static Dictionary<string, TargetItemUI> mTargetItemDic;

        public static void ShowNetworkFailTip()
        {
            // If the prefab fails to load, the method does nothing and no popup appears.
            GameObject prefab = Resources.Load("Prefabs/NetworkTips") as GameObject;
            if (prefab != null)
            {
                var tmp = GameObject.Instantiate(prefab);
                tmp.name = "NetworkTip";
                var networkObj = tmp.GetComponent<NetworkTip>();
                networkObj.Show();
            }
        }

        public static bool NotReachableNetWork()
        {
            return Application.internetReachability == NetworkReachability.NotReachable;
        }

        public static void SetTargetItemDic(Dictionary<string, TargetItemUI> _TargetItemDic)
        {
            mTargetItemDic = _TargetItemDic;
        }

        public static Dictionary<string, TargetItemUI> GetTargetItemDic()
        {
            return mTargetItemDic;
        }

        /// <summary>
        /// Returns Vector3.zero for an empty key, an unknown key, a destroyed entry, or a target
        /// whose m_Fulfill object is active. Zero therefore also means nothing usable was found.
        /// </summary>
        public static Vector3 GetPostionFromTargetItemDic(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return Vector3.zero;
            }
            if (!mTargetItemDic.ContainsKey(key))
            {
                return Vector3.zero;
            }

            var ui = mTargetItemDic[key];
            if (ui == null || ui.m_Fulfill.activeSelf)
            {
                return Vector3.zero;
            }

            return ui.transform.position;
        }

        /// <summary>
        /// Same checks as GetPostionFromTargetItemDic, but returns null instead of zero.
        /// </summary>
        public static TargetItemUI GetUiFromTargetItemDic(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }
            if (!mTargetItemDic.ContainsKey(key))
            {
                return null;
            }

            var ui = mTargetItemDic[key];
            if (ui == null || ui.m_Fulfill.activeSelf)
            {
                return null;
            }

            return ui;
        }

        /// <summary>
        /// 转换成进行4位获取时间戳
        /// </summary>
        public static long GetTimeStamps()
        {
            // The 1970 epoch is converted to local time first, so this counts milliseconds between
            // two local clock readings. Dividing 100 ns ticks by 10 000 gives milliseconds.
            DateTime baseDateTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0, 0));
            long milliSeconds = (System.DateTime.Now.Ticks - baseDateTime.Ticks) / 10000;
            return milliSeconds;
        }

        /// <summary>
        /// 策划需求去除时区限制
        /// </summary>
        public static DateTime GetDateTime()
        {
            return System.DateTime.Now;
        }

        /// <summary>
        /// 时间转换为时间戳
        /// </summary>
        public static long GetTimeStampsByDate(DateTime dateTime)
        {
            // Same calculation as GetTimeStamps, so for DateTime.Now the two give comparable
            // values.
            DateTime baseDateTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0, 0));
            long milliSeconds = (dateTime.Ticks - baseDateTime.Ticks) / 10000;
            return milliSeconds;
        }


        /// <summary>
        /// 根据时间戳获取时间
        /// </summary>
        public static DateTime GetDateTimeByTimeStamps(long timeStamps)
        {
            // Reverse of GetTimeStampsByDate: milliseconds times 10 000 become ticks added to the
            // local epoch. For example, 86 400 000 gives one day after it.
            DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0, 0));
            TimeSpan toNow = new TimeSpan(timeStamps * 10000);
            DateTime targetDate = startTime.Add(toNow);
            return targetDate;
        }

        public static string GetStrByTimeStamps(long timeStamps)
        {
            // Same result as GetDateTimeByTimeStamps, formatted with a 24-hour clock.
            DateTime targetDate = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0, 0)).AddMilliseconds(timeStamps);
            return targetDate.ToString("yyyy/MM/dd HH:mm:ss");
        }

        public static void SubLongLog(string logStr)
        {
            // Text over 40 characters is split at each eventBaseInfo marker, which is dropped
            // along with empty pieces, and each piece is logged. Shorter text is logged whole with
            // a prefix.
            if (logStr.Length > 40)
            {
                var subContents = logStr.Split(new string[] { "eventBaseInfo" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var content in subContents)
                {
                    Debug.Log(content);
                }
            }
            else
            {
                Debug.Log("SubLongLog sort:" + logStr);
            }
        }

        /// <summary>
        /// 重构Logic
        /// </summary>
        public static void SetActiveSafe(GameObject gameObject, bool isActive)
        {
            // XOR is true only when the current and requested states differ, so SetActive runs
            // only on a real change.
            if (gameObject != null && (gameObject.activeSelf ^ isActive))
            {
                gameObject.SetActive(isActive);
            }
        }

        /// <summary>
        /// Method 供调用安装包的java方法调用
        /// </summary>
        public static void CallQuit()
        {
            Debug.Log("CallQuit method-------------");
            // Android only: gets the Unity player's current activity and calls its Java Quit
            // method.
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("Quit");
        }

        /// <summary>
        /// 解决scrollview被控制问题
        /// </summary>
        public static bool SetScrollStatus(bool isCanMove)
        {
            // Found by full hierarchy path. Returns false when it is missing, so callers know
            // nothing was changed.
            var scrollContent = GameObject.Find("Canvas/ScrollView/Content");
            if (null != scrollContent)
            {
                var scroller = scrollContent.GetComponent<MapBackgroundControl>();
                scroller.SetCanntScrollStatus(isCanMove);
                return true;
            }
            return false;
        }
    }
}
