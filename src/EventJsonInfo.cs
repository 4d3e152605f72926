using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tracked ("dotting") events kept on the device, with the device they come from; the body
/// of the userEeventInfo.do upload (SyncDottingDataReq).
/// </summary>
public class EventJsonInfo
{
    public DeviInfo deviInfo;
    public List<EventItemInfo> eventList;
}

/// <summary>
/// One tracked event, with the player's state when it happened.
/// </summary>
public class EventItemInfo
{
    // DottingUtils.DottingValue.CATEGORY_* code.
    public string category;
    // DottingUtils.DottingValue.SOURCE_* code.
    public string source;
    public string action;
    // Milliseconds, as CommonUtil.GetTimeStamps gives them.
    public string time;
    // "1" with a network, "0" without.
    public string isconnected;
    // Empty when the event belongs to no level.
    public string currentLevel;
    public string hightestLevel;
    public string gold;
    public string orderId;
    public string productId;
    // "0" paid, "1" not paid.
    public string result;
    public string failReasonDesc;
}

/// <summary>
/// One activity's entry in a tracked event row (DottingUtils.DottingDataItem.actsInfoList).
/// </summary>
public class EventActivityInfo
{
    public string actId;
    public string actStatus;
}

/// <summary>
/// The device part of the event upload, filled from DeviInfoUtil.
/// </summary>
public class DeviInfo
{
    public string primaryKey;
    public string language;
    public string countryCode;
    public string imsi;
    public string imei;
    public string mac;
    public string osVersion;
    public string gameVersion;
    public string platform;
    public string model;
    public string buildId;
    public string androidId;
    public string channelId;

    public static DeviInfo FromDevice()
    {
        DeviInfoUtil util = DeviInfoUtil.GetInstance();
        // language and androidId come from the Java side only, which exists only on Android.
        bool android = Application.platform == RuntimePlatform.Android;
        DeviInfo info = new DeviInfo();
        info.primaryKey = util.primaryKey;
        info.language = android ? util.language : string.Empty;
        info.countryCode = util.countryCode;
        info.imsi = util.imsi;
        info.imei = util.imei;
        info.mac = util.mac;
        info.osVersion = util.osVersion;
        info.gameVersion = util.gameVersion;
        info.platform = util.platform;
        info.model = util.model;
        info.buildId = util.buildId;
        info.androidId = android ? util.androidId : string.Empty;
        info.channelId = util.channerId;
        return info;
    }
}
