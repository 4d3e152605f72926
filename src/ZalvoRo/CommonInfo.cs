/*******************************************************
 * 
 * 公共参数
 * 
 ******************************************************/
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using LitJson;
namespace ZalvoRo
{
    public class CommonInfo : MonoBehaviour
    {
        /// <summary>
        /// Endpoint for the general config request.
        /// </summary>
        string URL = CommonDefine.COMMON_HOST + "generalAttribute.do";
        void Start()
        {
            long key = ArchiveManager.GetTimeByStamps(CommonDefine.LAST_SYNC_COMMON_CONFIG);
            // 86400000 ms is one day. The fetch runs only when more than that has passed since the
            // time stored under LAST_SYNC_COMMON_CONFIG.
            if (CommonUtil.GetTimeStamps() - key > 86400000L)
            {
                StartCoroutine(CheckShowTimes());
                Debug.Log("距上次获取公共参数超过1天，开始获取");
            }
            else
            {
                Debug.Log("距上次获取公共参数不到1天，不获取");
            }
        }

        private IEnumerator CheckShowTimes()
        {
            // The posted body holds only the protocol field.
            string json = "{\"protocol\":1.0}";

            WWW www = new WWW(URL, Encoding.Default.GetBytes(json));

            yield return www;

            // A network error, a null parse, or any resultCode other than "200" leaves every
            // stored setting untouched.
            if (www.isDone && string.IsNullOrEmpty(www.error))
            {
                Debug.Log("获取到的公共参数：" + www.text);
                CommonInfoResp resp = JsonMapper.ToObject<CommonInfoResp>(www.text);
                if (resp != null)
                {
                    if (!"200".Equals(resp.resultCode))
                    {
                        Debug.Log("获取公共参数错误！");
                        yield break;
                    }
                    //保存时间戳
                    ArchiveManager.SetTime(CommonDefine.LAST_SYNC_COMMON_CONFIG, -1L);
                    int levelForGift;
                    // The gift level is stored only if it parses as an integer; a bad value keeps
                    // the previous setting.
                    if (!string.IsNullOrEmpty(resp.lB1TCGS) && Int32.TryParse(resp.lB1TCGS, out levelForGift))
                    {
                        Debug.Log("弹出新手礼包在第" + resp.lB1TCGS + "关通关之后");
                        ArchiveManager.SetInt("key_int_level_for_gift", levelForGift);
                    }
                    //事件埋点上报功能开关
                    if (!string.IsNullOrEmpty(resp.pointLogSwitch))
                    {
                        int sw;
                        if (Int32.TryParse(resp.pointLogSwitch, out sw))
                        {
                            if (sw == 0)
                            {
                                ArchiveManager.SetBoolean(CommonDefine.KEY_BOOL_LOG_SWITCH, false);
                            }
                            else
                            {
                                ArchiveManager.SetBoolean(CommonDefine.KEY_BOOL_LOG_SWITCH, true);
                            }
                        }
                        //如果打点上报开关配置无法解析，则默认开启打点和上报流程
                        else
                        {
                            ArchiveManager.SetBoolean(CommonDefine.KEY_BOOL_LOG_SWITCH, true);
                        }
                    }
                    if (resp.gifts != null)
                    {
                        // The whole raw response text, not just the gifts list, is saved under
                        // promotion_rule whenever gifts is present.
                        ES2.Save<string>(www.text, "promotion_rule");
                    }
                }
            }
        }
    }
}
