using System.Collections.Generic;
using LitJson;
using UnityEngine;
using ZalvoRo;

/// <summary>
/// The local store of tracked ("dotting") events, kept as JSON in an Easy Save file until an
/// upload (SendDottingEvent, FruitGoStore) has been accepted.
/// </summary>
public class EventItemUtil
{
    private const string EventFileName = "dotting_events";

    private static EventItemUtil _instance;

    // How many events, from the start of the list, the last read handed out for upload.
    private int mHandedOut;

    public static EventItemUtil GetInstance()
    {
        if (_instance == null)
        {
            _instance = new EventItemUtil();
        }
        return _instance;
    }

    /// <summary>
    /// Appends one event. Nothing is kept while the server has turned event logging off
    /// (CommonDefine.KEY_BOOL_LOG_SWITCH, on by default).
    /// </summary>
    public void SaveEventItemToLocal(string eventId, string source = "", string action = "", string orderId = "",
        string productId = "", string result = "", string failReason = "", int levelId = -1)
    {
        if (!ArchiveManager.GetBoolean(CommonDefine.KEY_BOOL_LOG_SWITCH, true))
        {
            return;
        }
        GameInfoManager manager = GameInfoManager.CreateInstance();
        EventItemInfo item = new EventItemInfo();
        item.category = eventId;
        item.source = source;
        item.action = action;
        item.time = CommonUtil.GetTimeStamps().ToString();
        item.isconnected = CommonUtil.NotReachableNetWork() ? "0" : "1";
        item.currentLevel = levelId >= 0 ? levelId.ToString() : string.Empty;
        item.hightestLevel = manager.highestPassedLevel.ToString();
        item.gold = manager.coinAmount.ToString();
        item.orderId = orderId;
        item.productId = productId;
        item.result = result;
        item.failReasonDesc = failReason;

        List<EventItemInfo> list = LoadList();
        list.Add(item);
        SaveList(list);
    }

    /// <summary>
    /// The stored events with the device info, or null when none are stored.
    /// </summary>
    public EventJsonInfo GetEventItemInfoFromLocal()
    {
        List<EventItemInfo> list = LoadList();
        mHandedOut = list.Count;
        if (list.Count == 0)
        {
            return null;
        }
        EventJsonInfo info = new EventJsonInfo();
        info.deviInfo = DeviInfo.FromDevice();
        info.eventList = list;
        return info;
    }

    /// <summary>
    /// The upload body for userEeventInfo.do as JSON, or "" when no events are stored.
    /// </summary>
    public string GetEventItemFromLocal()
    {
        EventJsonInfo info = GetEventItemInfoFromLocal();
        return info == null ? string.Empty : JsonMapper.ToJson(new SyncDottingDataReq(info));
    }

    /// <summary>
    /// onlySent removes the events the last read handed out (those just uploaded), keeping any
    /// saved since; false removes all.
    /// </summary>
    public void DeleteFromLocal(bool onlySent)
    {
        List<EventItemInfo> list = LoadList();
        if (onlySent)
        {
            list.RemoveRange(0, Mathf.Min(mHandedOut, list.Count));
        }
        else
        {
            list.Clear();
        }
        mHandedOut = 0;
        SaveList(list);
    }

    private List<EventItemInfo> LoadList()
    {
        if (!ES2.Exists(EventFileName))
        {
            return new List<EventItemInfo>();
        }
        List<EventItemInfo> list = JsonMapper.ToObject<List<EventItemInfo>>(ES2.Load<string>(EventFileName));
        return list ?? new List<EventItemInfo>();
    }

    private void SaveList(List<EventItemInfo> list)
    {
        if (list.Count == 0)
        {
            if (ES2.Exists(EventFileName))
            {
                ES2.Delete(EventFileName);
            }
            return;
        }
        ES2.Save<string>(JsonMapper.ToJson(list), EventFileName);
    }
}
