/*
 * On start, decides once per launch whether to show the no-ads purchase tip and whether to pop the
 * daily treasure chest. nowTime, taken at that moment, serves both the chest's eligibility check
 * and the time saved when the chest is shown. The chest needs a player past the first level at
 * entry, a new calendar day since it was last shown, a reachable network and a ready rewarded
 * video; the tip needs no purchase, no showing yet this launch, at least six levels passed and at
 * least six interstitials seen.
 */
using UnityEngine;
using UnityEngine.Advertisements;

namespace ZalvoRo
{
    public class DailyMissionManager : MonoBehaviour
    {
        private long nowTime;


        private void Start()
        {
            JudgeDailyTips();
        }

        private void JudgeDailyTips()
        {
            nowTime = CommonUtil.GetTimeStamps();       //获取进入游戏的时间（精确到毫秒）

            if (JudgeNoAdsAterPurchaseCanShow())
            {
                CommonTipUI.Instance.ShowNoAdsAfterPurchaseTip();
            }

            if (JudgeDailyTreasureChest())      // 如果可以弹出，并且广告准备好了则弹出
            {
                PopUpDailyTreasureChest();
            }
        }

        /// <summary>
        /// 每日宝箱是否可以弹出
        /// </summary>
        private bool JudgeDailyTreasureChest()
        {
            // 新手不弹出
            if (CommonDefine.EnterGameHighestPassedLevel >= 1)
            {
                //读取上次弹出的时间
                long lastTime = ArchiveManager.GetTimeByStamps("LastDailyTreasureChestTime");

                // Compares calendar dates, not elapsed time: shown at 23:50 and now 00:10 the next
                // day differ by one day and qualify, while 00:30 to 23:30 on one date does not.
                if (CommonUtil.GetDateTimeByTimeStamps(nowTime).Date - CommonUtil.GetDateTimeByTimeStamps(lastTime).Date >= new System.TimeSpan(1, 0, 0, 0))
                {
                    if (!CommonUtil.NotReachableNetWork())
                    {
                        // The request event is sent as soon as the chest is judged showable,
                        // before it is instantiated.
                        if (Advertisement.isInitialized && QMonoSingleton<AdManager>.Instance().IsRewardVideoReady())      // 激励广告准备好了才弹出
                        {
                            GaAnalyticsV4.SendGAData(GaAnalyticsV4.REWARD_UNITY_CATEGORY,
GaAnalyticsV4.REWARD_REQUEST_LUCKY_CHEST, null);

                            return true;
                        }
                        else
                        {
                            Debug.Log("DailyTreasureChest：Unity Ads is not ready, give up.（激励视频没有准备好，放弃弹出每日宝箱。）");

                            return false;
                        }
                    }
                    else
                    {
                        Debug.Log("DailyTreasureChest：Not Reachable NetWork.（暂时无法访问网络。）");

                        return false;
                    }
                }
                else
                {
                    Debug.Log("DailyTreasureChest： nowTime = " + CommonUtil.GetStrByTimeStamps(nowTime) + ", lastTime = " + CommonUtil.GetStrByTimeStamps(lastTime) + ".（没有到下一天，明天才会弹每日宝箱。）");

                    return false;
                }
            }
            else
            {
                Debug.Log("DailyTreasureChest：DailyEntrance don't meet the pop-up conditions.（新用户不弹出每日宝箱。）");

                return false;
            }
        }

        private void PopUpDailyTreasureChest()
        {

            var dailyTreasureChest = Instantiate(Resources.Load<GameObject>("Prefabs/UI/DailyTreasureChest"));
            DialogUIManager.Instance.ShowDialogUI(dailyTreasureChest.GetComponent<DailyTreasureChest>(), DialogUIManager.ShowType.Append);

            // The time is saved only when the chest is actually shown, so a day skipped for lack
            // of network or ads is retried on a later launch.
            ArchiveManager.SetTime("LastDailyTreasureChestTime", nowTime);

            GaAnalyticsV4.SendGAData(GaAnalyticsV4.REWARD_UNITY_CATEGORY,
                GaAnalyticsV4.REWARD_FILLED_LUCKY_CHEST, null);
        }


        #region 内购弹框
        /// <summary>
        /// Only a BuySign of exactly "0" lets the tip through; any other value returns false.
        /// </summary>
        private bool JudgeNoAdsAterPurchaseCanShow()
        {
            // 没有购买
            if (UserManager.Instance.BuySign.Equals("0"))
            {
                // 本次启动游戏没有展示过
                if (!GameInfoManager.CreateInstance().isShownNoAdsTip)
                {

                    Debug.Log("SeeInterstitalAdCount=" + GameInfoManager.CreateInstance().GameSceneSeeInterstitalAdCount);

                    // Both thresholds are inclusive: six levels passed and six interstitials seen
                    // in the game scene, so level 6 with five ads still returns false.
                    if (GameInfoManager.CreateInstance().highestPassedLevel >= 6 && GameInfoManager.CreateInstance().GameSceneSeeInterstitalAdCount >= 6)
                    {
                        return true;
                    }
                    else
                    {
                        Debug.Log("NoAdsAfterPurchase: HighestPassedLevel = " + GameInfoManager.CreateInstance().highestPassedLevel + ", SeeInterstitalAdCount = " + 
                                GameInfoManager.CreateInstance().GameSceneSeeInterstitalAdCount + "（最高关卡未到6关或广告未展示6次）");

                        return false;
                    }
                }
                else
                {
                    Debug.Log("NoAdsAfterPurchase: this time shown.（本次启动游戏已经展示）");

                    return false;
                }


            }
            else
            {


                return false;
            }
        }

        #endregion
    }
}
