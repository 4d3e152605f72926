/*
 * On Start, loads the locally stored tracking events and posts them in one SyncDottingDataReq
 * through NetRequestManager, with this object as listener. Success deletes the local copy. Failure
 * clears the static IsSendDottingToServer flag, which is raised when a send begins.
 */
using System;
using LitJson;
using UnityEngine;

namespace ZalvoRo
{
    public class SendDottingEvent : MonoBehaviour, IBaseRequestListener
    {
        public static bool IsSendDottingToServer = false;

        void Start()
        {
            Debug.Log("启动页 或者 地图页 SendDottingEvent Start");
            SendDotingData();
        }

        void SendDotingData()
        {
            EventJsonInfo jsonDottingEvent = EventItemUtil.GetInstance().GetEventItemInfoFromLocal();

            Debug.Log("启动页 或者 地图页 SendDottingEvent SendDotingData jsonDottingEvent");
            // A null result or an empty list sends nothing and leaves the static flag as it was.
            if (jsonDottingEvent != null)
            {
                if (jsonDottingEvent.eventList != null && jsonDottingEvent.eventList.Count > 0)
                {
                    IsSendDottingToServer = true;
                    SyncDottingDataReq req = new SyncDottingDataReq(jsonDottingEvent);
                    NetRequestManager.GetInstance().RequestNetData(req, typeof(BaseResp), this);
                }
                else
                {
                    Debug.LogWarning("SendDottingEvent SendDotingData jsonDottingEvent Length is <= 0");
                }
            }
        }

        public virtual void OnRequestSuccess(object obj)
        {
            Debug.Log("启动页 或者 地图页 打点数据上传成功" + obj.ToString());
            // Local events are removed only after the server accepts them, so a failed upload
            // keeps them for a later attempt.
            EventItemUtil.GetInstance().DeleteFromLocal(true);
        }

        public virtual void OnRequestError(object obj, String errorCode, String msg)
        {
            Debug.Log("启动页 或者 地图页 打点数据上传失败");
            IsSendDottingToServer = false;
        }
    }
}
