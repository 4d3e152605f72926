/*
 * Builds the event upload request. The user ids come from UserManager, and the device info and
 * event list come from the given EventJsonInfo.
 */
using System.Collections.Generic;
using ZalvoRo;

public class SyncDottingDataReq : BaseReq
{
    public string UUID;
    public string protocol;
    /// <summary>
    /// 设备信息
    /// </summary>
    public DeviInfo deviInfo;

    /// <summary>
    /// 事件列表
    /// </summary>
    public List<EventItemInfo> eventList;

    public SyncDottingDataReq(EventJsonInfo info) : base("userEeventInfo.do")
    {
        UUID = UserManager.Instance.UUID;
        userId = UserManager.Instance.UserId;
        // The protocol version is fixed for every request.
        protocol = "1.0";
        deviInfo = info.deviInfo;
        eventList = info.eventList;
    }

}
