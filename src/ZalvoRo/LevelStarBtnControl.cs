/*
 * Drives one button on the level map and sets its look from the level's LevelInfo and the player's
 * highest passed level: sprite, stars, selection animation, head portrait, treasure box and
 * level-rush gift box. When the map is playing its move animation, the button for the highest
 * passed level registers MoveTargetCompleted with MapBackgroundControl. After a delay that depends
 * on the star count, it runs one chain: the daily spinner, the treasure box opening, a promotion
 * tip or the level-rush dialog. Each of these ends in PlayHeadProtraitMoveAnim, which tweens the
 * portrait to the position recorded by the next level's button. The static fields (portrait
 * target, dialog flag, the two gift-box flags) are shared by every button. The treasure box runs
 * its own chain: open animation, sound, reward dialog, flying coins, fade, rate check, then the
 * portrait move.
 */
using System;

namespace ZalvoRo
{
    using System.Collections;
    using System.Collections.Generic;
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// level must be assigned before Start runs, because Start looks up the LevelInfo by it;
    /// StartManual lets the map rerun the whole setup after reassigning level.
    /// </summary>
    public class LevelStarBtnControl : MonoBehaviour
    {
        /// <summary>
        /// Shows the level number and is written only by the level setter.
        /// </summary>
        public Text mBtnLeveText;
    
        /// <summary>
        /// 星级动画對象
        /// </summary>
        public GameObject mLevelStar;
        /// <summary>
        /// 關卡按鈕背景
        /// </summary>
        public Image mLevelBtnBg;
        /// <summary>
        /// 選中關卡動畫
        /// </summary>
        public GameObject mSelectAnim;
        /// <summary>
        /// 頭像頭貼
        /// </summary>
        public Image mHeadProtrait;
        /// <summary>
        ///   寶箱
        /// </summary>
        public Image mJewelbox;
        /// <summary>
        /// 寶箱蓋
        /// </summary>
        public Image mJewelboxMask;
        /// <summary>
        /// 金幣
        /// </summary>
        public Image mOneCoins;

        //關卡解锁貼圖
        public Sprite mUnLocked;
        //關卡未解锁貼圖
        public Sprite mLocked;


        //关卡开启貼圖
        public Sprite mJewelboxOpen;

        //成功区域里的星星精灵
        public GameObject mLevelStarBg;
   
        //成功区域里的星星精灵数组
        public GameObject[] mLevelStarList;

        /// <summary>
        /// Disabled at the start of Start and enabled again only for levels the player has reached.
        /// </summary>
        public Button mButton;

        /// <summary>
        /// Activated when the coin flight for this button's treasure box finishes.
        /// </summary>
        public GameObject mPSGameObject;
        /// <summary>
        /// May be null; Start then takes the branch without the move animation, and the gift-box
        /// and treasure-box checks also test it for null.
        /// </summary>
        public MapBackgroundControl mControl;

        public GameObject mGiftBoxObj;
        /// <summary>
        /// Reassigned in Start from mGiftBoxObj, so the inspector value only matters for the
        /// DisAppearGiftBox call made before that.
        /// </summary>
        public GiftBoxControl mGiftBoxControl;
        //头像移动目标位置
       private static Vector3 headEndPos;
        /// <summary>
        /// Holds the 1.4 second DOMove that carries the portrait from this button to the next one.
        /// </summary>
        private Tweener moveTweener;
       /// <summary>
       /// Its Animation is stopped while the portrait moves and played again when the tween
       /// completes.
       /// </summary>
       public GameObject headPortrait;

        /// <summary>
        /// Seconds StartDoTask waits so the star animation can finish: 0.6, 0.9 or 1.2 for one, two
        /// or three stars, i.e. 0.3 plus 0.3 per star. It stays at 0.6 for any other star value.
        /// </summary>
        private float moveDelay = 0.6f;
        #region properties

        private int mLevel = 0;
        /// <summary>
        /// Null when LevelConfig has no entry for the level; the dialog, click and gift methods
        /// check it before use.
        /// </summary>
        private LevelInfo mLevelInfo;

        /// <summary>
        /// Stops repeated taps from restarting the open animation in JewelboxOnClick; Start clears
        /// it.
        /// </summary>
        private bool isPlayAnimJewelbox = false;

        /// <summary>
        /// Setting the level only refreshes the text; the button state changes only when Start or
        /// StartManual runs again.
        /// </summary>
        public int level
        {
            get
            {
                return mLevel;
            }
            set
            {
                mLevel = value;
                mBtnLeveText.text = mLevel.ToString();
            }
        }

        #endregion
        #region fields

        /// <summary>
        /// Shared by all buttons. It is true while the level-rush dialog opened by SetLevelRush is
        /// shown, and GiftBoxShow then skips the gift animations on the other buttons.
        /// </summary>
        private static bool isLevelRushDialogOpen = false;

        /// <summary>
        /// True while the "not reached yet" tip for box 1 is on screen, so LevelRushOnClick ignores
        /// further taps until the tip's close callback clears it.
        /// </summary>
        private static bool isGiftbox1Open = false;
        private static bool isGiftbox2Open = false;
        #endregion

        #region methods
        private HaveFunDialogUI mRateDialogUI;
        /// <summary>
        /// One-shot guard: the reward or completion dialog opens at most once per button instance.
        /// </summary>
        private bool isShowJewelBoxDialog = false;
        #region level button start
        /// <summary>
        /// Public entry point for rerunning the private Unity Start after the button has been
        /// reused for another level.
        /// </summary>
        public void StartManual()
        {
            this.Start();
        }
        /// <summary>
        ///  关卡按钮初始化
        /// </summary>
        private void Start()
        {

            // Every indicator is reset to the locked look first, so a button reused for another
            // level keeps nothing from its last state.
            CommonUtil.SetActiveSafe(mLevelStarList[0],false);
            CommonUtil.SetActiveSafe(mLevelStarList[1],false);
            CommonUtil.SetActiveSafe(mLevelStarList[2],false);
            CommonUtil.SetActiveSafe(mSelectAnim,false);
            mButton.enabled = false;

            CommonUtil.SetActiveSafe(mLevelStarBg, false);

            CommonUtil.SetActiveSafe(mHeadProtrait.gameObject,false);
            CommonUtil.SetActiveSafe(mGiftBoxObj,false);
            mGiftBoxControl.DisAppearGiftBox();
            mLevelBtnBg.sprite = mLocked;


            // During the Santa gift event, the portrait on every button uses the Santa head
            // sprite.
            if(LevelRushManager.isSantaGiftTime){
                mHeadProtrait.sprite = SantaGiftUI._instance.santa_head_protrait;
            }

            LevelInfo levelInfo = LevelConfig.Instance.GetLevelInfo(level);
            mLevelInfo = levelInfo;

            // Only levels up to 280 that have a LevelInfo get the full state; any other button
            // only sets up its treasure box.
            if (levelInfo != null && (levelInfo == null || levelInfo.levelId <= 280))
            {
                // Move-animation mode, i.e. the map just returned from a level. State comes from
                // the highest passed level rather than from LevelStatus.
                if (mControl != null && mControl.mMoveAnim == true)
                {
                    int maxlevel = GameInfoManager.CreateInstance().highestPassedLevel;
                    // Levels already passed show fixed stars; the star animation is kept for the
                    // level just finished.
                    if (level < maxlevel)
                    {
                        mLevelBtnBg.sprite = mUnLocked;
                        mButton.enabled = true;
                     
                        CommonUtil.SetActiveSafe(mLevelStarBg, true);


                        // A star value outside 1..3 shows the empty star background only, which
                        // the else branch below makes explicit.
                        if (levelInfo.star > 0 && levelInfo.star <= 3)
                        {
                            switch (levelInfo.star)
                            {
                                case 1:
                                    CommonUtil.SetActiveSafe(mLevelStarList[0], true);
                                    break;
                                case 2:
                                    CommonUtil.SetActiveSafe(mLevelStarList[0], true);
                                    CommonUtil.SetActiveSafe(mLevelStarList[1], true);
                                    break;
                                case 3:
                                    CommonUtil.SetActiveSafe(mLevelStarList[0], true);
                                    CommonUtil.SetActiveSafe(mLevelStarList[1], true);
                                    CommonUtil.SetActiveSafe(mLevelStarList[2], true);
                                    break;
                                default:
                                    break;
                            }
                        }
                        else {
                            CommonUtil.SetActiveSafe(mLevelStarList[0], false);
                            CommonUtil.SetActiveSafe(mLevelStarList[1], false);
                            CommonUtil.SetActiveSafe(mLevelStarList[2], false);
                            CommonUtil.SetActiveSafe(mLevelStarBg, true);
                        }
                    }
                    else if (level > maxlevel)
                    {
                        mButton.enabled = false;
                        if (level == maxlevel + 1)
                        {
                            StartCoroutine("GetHeadProtraitPos");
                        }
                    }
                    else {
                        mButton.enabled = true;
                        // Scrolling stays blocked until the portrait has moved;
                        // PlayHeadProtraitMoveAnim turns it back on.
                        CommonUtil.SetScrollStatus(false);
                        mLevelBtnBg.sprite = mUnLocked;
                        CommonUtil.SetActiveSafe(mHeadProtrait.gameObject, true);

                        CommonUtil.SetActiveSafe(mLevelStarBg, true);
                       
                        if (levelInfo.star > 0 && levelInfo.star <= 3)
                        {
                            switch (levelInfo.star)
                            {
                                case 1:
                                    mLevelStar.GetComponent<Animation>().Play("ShowOneLevelStarAnim");
                                    moveDelay = 0.6f;
                                    break;
                                case 2:
                                    mLevelStar.GetComponent<Animation>().Play("ShowTwoLevelStarAnim");
                                    moveDelay = 0.9f;
                                    break;
                                case 3:
                                    mLevelStar.GetComponent<Animation>().Play("ShowThreeLevelStarAnim");
                                    moveDelay = 1.2f;
                                    break;
                                default:
                                    break;
                            }
                        }

                        Debug.Log(level+"关卡注册移动监听");
                        // MapBackgroundControl calls this back when its scroll to the target
                        // finishes, which starts StartDoTask.
                        mControl.SetMoveTargetHandle(new MapBackgroundControl.OnMoveTargetHandle(MoveTargetCompleted));
                    }
                }
                else
                {
                    CommonUtil.SetActiveSafe(mHeadProtrait.gameObject, false);
                    if (levelInfo.levelStatus == LevelStatus.Locked || levelInfo.levelStatus == LevelStatus.Underway)
                    {
                        mButton.enabled = true;
                        mLevelBtnBg.sprite = mUnLocked;
                        if (levelInfo.levelStatus == LevelStatus.Underway)
                        {
                            // The portrait sits on the Underway level only while the highest
                            // passed level is below 280.
                            if (GameInfoManager.CreateInstance().highestPassedLevel < 280)
                            {
                                CommonUtil.SetActiveSafe(mHeadProtrait.gameObject, true);
                            }
                            CommonUtil.SetActiveSafe(mSelectAnim, true);
                        }
                        else
                        {
                            CommonUtil.SetActiveSafe(mLevelStarBg, true);
                            if (levelInfo.star > 0 && levelInfo.star <= 3)
                            {
                                switch (levelInfo.star)
                                {
                                    case 1:
                                        CommonUtil.SetActiveSafe(mLevelStarList[0], true);
                                        break;
                                    case 2:
                                        CommonUtil.SetActiveSafe(mLevelStarList[0], true);
                                        CommonUtil.SetActiveSafe(mLevelStarList[1], true);
                                        break;
                                    case 3:
                                        CommonUtil.SetActiveSafe(mLevelStarList[0], true);
                                        CommonUtil.SetActiveSafe(mLevelStarList[1], true);
                                        CommonUtil.SetActiveSafe(mLevelStarList[2], true);
                                        break;
                                    default:
                                        break;
                                }
                            }

                            // With 280 passed there is no next level to move to, so the portrait
                            // stays on the button of level 280.
                            if (GameInfoManager.CreateInstance().highestPassedLevel == 280 && level == 280)
                            {
                                CommonUtil.SetActiveSafe(mHeadProtrait.gameObject, true);
                            }
                           
                        }
                    }
                    else
                    {
                        mButton.enabled = false;
                        mLevelBtnBg.sprite = mLocked;
                     
                        CommonUtil.SetActiveSafe(mLevelStarList[0], false);
                        CommonUtil.SetActiveSafe(mLevelStarList[1], false);
                        CommonUtil.SetActiveSafe(mLevelStarList[2], false);
                        CommonUtil.SetActiveSafe(mLevelStarBg, false);
                    }
                }

                // Runs in every branch so the treasure box shows for each listed level, locked or
                // not.
                InitJewelBox();

                isPlayAnimJewelbox = false;

                mGiftBoxControl = mGiftBoxObj.GetComponent<GiftBoxControl>();
                
                // Gift boxes are evaluated only while the level-rush dialog flag in GiftBoxData is
                // not set.
                if (!GiftBoxData.Instance.mIsLevelRushDialogShow)
                {
                    GiftBoxShow();
                }

            }
            else
            {
                InitJewelBox();
            }
        }
        #endregion
        #region jewelBox
        /// <summary>
        /// 宝箱
        /// </summary>
        private void InitJewelBox()
        {
            // mJewelbox is destroyed once the box has been opened, so later setups on this button
            // must not touch it.
            if (!mJewelbox.IsDestroyed())
            {
              
               // A box is shown only while its level is still in jewelboxList;
               // SetJewelBoxHasOpened removes the level after it is opened.
               if(mControl != null && mControl.jewelboxList != null && mControl.jewelboxList.Contains(level))
                {
                    CommonUtil.SetActiveSafe(mJewelbox.gameObject,true);
                    //宝箱随机动画
                    float time = 9f;
                    // Start times are staggered so the boxes do not wobble together. Level 42
                    // starts after 9 + 4.2 = 13.2 s and level 150 after 9 + 1.5 = 10.5 s; each
                    // then repeats every 4 s.
                    if (level >= 100)
                    {
                        time += (level / 100f);
                    }
                    else
                    {
                        time += (level / 10f);
                    }
                    // This repeat is cancelled in OnGetButtonClick, in the level 280 dialog path
                    // and in OnDestroy.
                    InvokeRepeating("JewelboxRotateAnim", time, 4f);
                }
                else
                {
                    CommonUtil.SetActiveSafe(this.mJewelbox.gameObject,false);
                }
                
            }
            
        }
        /// <summary>
        /// 宝箱 随机动画
        /// </summary>
        private void JewelboxRotateAnim()
        {
            // Skips the idle animation while the Animator is playing the open animation.
            if (!mJewelbox.IsDestroyed() && mJewelbox.gameObject.GetComponent<Animator>().GetBool("JewelboxPlay")) { return; }
            // If the level has left the list, both the box and its lid are hidden for good.
            if (!mJewelbox.IsDestroyed() && mControl != null && mControl.jewelboxList != null && !mControl.jewelboxList.Contains(level))
            {
                CommonUtil.SetActiveSafe(mJewelbox.gameObject, false);
                CommonUtil.SetActiveSafe(mJewelboxMask.gameObject, false);
            }
            else
            {
                // Otherwise the closed box is swapped for the lid image for 1.5 seconds, then
                // JewelboxReset swaps back.
                if (!mJewelbox.IsDestroyed())
                {
                    CommonUtil.SetActiveSafe(mJewelbox.gameObject, false);
                }
                if (!mJewelboxMask.IsDestroyed())
                {
                    CommonUtil.SetActiveSafe(mJewelboxMask.gameObject, true);
                }
                
                Invoke("JewelboxReset", 1.5f);
            }
        }
        /// <summary>
        /// 宝箱reset
        /// </summary>
        private void JewelboxReset() {
            // Restores the closed box unless the level has been removed from the list meanwhile.
            // PlayAnimJewelbox also calls it so the open animation starts from the closed box.
            if (mControl != null && mControl.jewelboxList != null && !mControl.jewelboxList.Contains(level))
            {
                CommonUtil.SetActiveSafe(mJewelbox.gameObject, false);
                CommonUtil.SetActiveSafe(mJewelboxMask.gameObject, false);

            }
            else
            {
                CommonUtil.SetActiveSafe(mJewelbox.gameObject, true);
                CommonUtil.SetActiveSafe(mJewelboxMask.gameObject, false);
            }
              
        }


      

        /// <summary>
        /// Decides whether this button shows a level-rush gift. The archive stores the rush end
        /// time, the levels of box 1 and box 2, and a non-empty clicked mark per box. The rush
        /// started LevelRushLifeCycleTime hours before the end time. For example, with an end time
        /// of 20:00 and a 24 hour cycle, the start is 20:00 the day before; ten hours later the
        /// difference is 10, which is below 24, so the gift is still live.
        /// </summary>
        private void GiftBoxShow() {
            string endTime = ArchiveManager.GetString(CommonDefine.LEVELRUSH_ENDTIME);
            // No stored end time means no level rush, so nothing is shown or hidden.
            if (string.IsNullOrEmpty(endTime)) {
                return;
            }
            string giftbox1Level = ArchiveManager.GetString(CommonDefine.GIFTBOX1_LEVEL);
            string giftbox2Level = ArchiveManager.GetString(CommonDefine.GIFTBOX2_LEVEL);
            // If this button's level matches neither box level, its gift box is hidden and nothing
            // else runs.
            if (string.IsNullOrEmpty(giftbox1Level) || this.level != int.Parse(giftbox1Level))
            {
                if (string.IsNullOrEmpty(giftbox2Level) || this.level != int.Parse(giftbox2Level))
                {

                    mGiftBoxControl.DisAppearGiftBox();
                    return;
                }
            }
            DateTime beginTime = Convert.ToDateTime(endTime).AddHours(0 - LevelRushManager.LevelRushLifeCycleTime);
            TimeSpan beginTimeSpan = new TimeSpan(beginTime.Ticks);
            TimeSpan nowTimeSpan = new TimeSpan(CommonUtil.GetDateTime().Ticks);
            // Duration makes the difference absolute, so a current time before the computed start
            // is measured by its distance too.
            TimeSpan timeSpanDiff = nowTimeSpan.Subtract(beginTimeSpan).Duration();
            Debug.Log("Levelbtncontrol GiftBoxShow timeSpanDiff=" + timeSpanDiff.TotalHours);

            bool isBox1Clicked = false;
            bool isBox2Clicked = false;

            string box1String = ArchiveManager.GetString(CommonDefine.GIFTBOX1_LEVEL_CLICKED);
            string box2String = ArchiveManager.GetString(CommonDefine.GIFTBOX2_LEVEL_CLICKED);

            // Any non-empty clicked value counts as already claimed.
            if (!string.IsNullOrEmpty(box1String))
            {
                isBox1Clicked = true;/////////////已经点击过关卡里的礼物了
            }
            if (!string.IsNullOrEmpty(box2String))
            {
                isBox2Clicked = true;/////////////已经点击过关卡里的礼物2了
            }
            Debug.Log("giftbox isBox1Clicked=" + isBox1Clicked + isBox2Clicked);

            // On the current level, a live and unclaimed gift opens at once through
            // LevelRushOnClick, and box 1 takes precedence over box 2.
            if (this.level == GameInfoManager.CreateInstance().highestPassedLevel)
            {//是当前关卡
                if (!string.IsNullOrEmpty(giftbox1Level) && this.level == int.Parse(giftbox1Level) && !isBox1Clicked && timeSpanDiff.TotalHours < LevelRushManager.LevelRushLifeCycleTime)
                {
                    mGiftBoxControl.mBoxType = GiftBoxControl.BoxType.Box1;
                    LevelRushOnClick();
                }
                else if (!string.IsNullOrEmpty(giftbox2Level) && this.level == int.Parse(giftbox2Level) && !isBox2Clicked && timeSpanDiff.TotalHours < LevelRushManager.LevelRushLifeCycleTime)
                {
                    mGiftBoxControl.mBoxType = GiftBoxControl.BoxType.Box2;
                    LevelRushOnClick();
                }
            }
            else
            {///不是当前关卡
                // On other levels, a live, unclaimed box whose level matches shows its animation
                // unless the rush dialog is open. Once the window has passed, the box is hidden;
                // each box checks this on its own.
                if (timeSpanDiff.TotalHours < LevelRushManager.LevelRushLifeCycleTime)
                {//未过期的继续走动画
                    if (!string.IsNullOrEmpty(giftbox1Level))
                    {
                        if (int.Parse(giftbox1Level) == this.level && !isBox1Clicked && !isLevelRushDialogOpen)
                        {
                            Debug.Log("Levelbtncontrol GiftBoxShow giftbox1Level=" + giftbox1Level);
                            mGiftBoxControl.ShowGiftBox(GiftBoxControl.BoxType.Box1);
                        }
                    }
                }
                else
                {
                    Debug.Log("Levelbtncontrol DisAppearGiftBox giftbox1Level=" + giftbox1Level);
                    mGiftBoxControl.DisAppearGiftBox();
                }
                if (timeSpanDiff.TotalHours < LevelRushManager.LevelRushLifeCycleTime)
                {
                    if (!string.IsNullOrEmpty(giftbox2Level))
                    {
                        if (int.Parse(giftbox2Level) == this.level && !isBox2Clicked && !isLevelRushDialogOpen)
                        {
                            Debug.Log("Levelbtncontrol GiftBoxShow giftbox1Level=" + giftbox2Level);
                            mGiftBoxControl.ShowGiftBox(GiftBoxControl.BoxType.Box2);
                        }
                    }
                }
                else
                {
                    Debug.Log("Levelbtncontrol DisAppearGiftBox giftbox2Level=" + giftbox2Level);
                    mGiftBoxControl.DisAppearGiftBox();
                }
            }

        }
#endregion

        #region levelLogic

        /// <summary>
        /// 获取头像的终点坐标
        /// </summary>
        /// <returns></returns>
        IEnumerator GetHeadProtraitPos()
        {
            // Waiting for the end of the frame lets layout settle before the position is read. The
            // portrait is activated with alpha 0, so it gives a position without being visible.
            yield return new WaitForEndOfFrame();
            CommonUtil.SetActiveSafe(mHeadProtrait.gameObject, true);
            Color c = mHeadProtrait.color;
            c.a = 0f;
            mHeadProtrait.color = c;
            //得到头像终点坐标
            headEndPos = mHeadProtrait.transform.position;
            
        }

       
        /// <summary>
        /// Handler registered in Start; it runs once the map scroll reaches this button.
        /// </summary>
        private void MoveTargetCompleted()
        {
           
            StartCoroutine(StartDoTask());
            
            
        }

        IEnumerator StartDoTask()
        {
            yield return new WaitForSeconds(moveDelay);
            // On the daily-spinner start level, the free spin opens first and the portrait moves
            // when it closes.
            if (GameInfoManager.CreateInstance().highestPassedLevel == CommonDefine.DIALLYSPIN_START_LEVEL)
            {
                DailySpinnerButton.mCurrentMode = DailySpinnerButton.DailySpinnerButtonMode.Free;
                MapTopPanelControl.Instance.GetDailySpinnerButton().DailySpinnerAutoOpen(new VoidDelegate(() =>
                {
                    PlayHeadProtraitMoveAnim();
                }));
            }
            else
            {
                // The other steps are exclusive and tried in order: treasure box, promotion tip,
                // level-rush dialog, then a plain portrait move. Each ends in
                // PlayHeadProtraitMoveAnim, the treasure box through CheckRate and
                // RateDialogClose.
                if (mControl.jewelboxList.Contains(level))
                {
                    PlayAnimJewelbox();
                }
                else if (PromotionTip.canPopup())
                {
                    PromotionTip.UpdateShowTime();
                    CommonTipUI.Instance.ShowPromotionTip(new VoidDelegate(() =>
                    {
                        PlayHeadProtraitMoveAnim();
                    }), PromotionTip.PromotionEntranceType.Popup, -1);
                }
                else if (MapTopPanelControl.Instance.NeedShowLevelRushDialog(true))
                {
                    SetLevelRush();
                }
                else
                {
                    PlayHeadProtraitMoveAnim();
                }

                // Checked after the chain above. Showing the win-streak entrance clears both map
                // flags, so when the portrait move completes it shows neither the next-level
                // dialog nor ShowActMainWhenQuitOrStop.
                if (QSingleton<WinStreakLevelActivities>.Instance().IsInAct()
                    && level >= QSingleton<WinStreakLevelActivities>.Instance().GetWSStartLevel() - 1
                    && QSingleton<WinStreakLevelActivities>.Instance().IsCurrentWSCanShowUI())
                {
                    QSingleton<WinStreakLevelActivities>.Instance().ShowActMainEntranceUI();
                    if (GameMapData.IsFromNextButtonClick())
                    {
                        GameMapData.SetIsFromNextButtonClick(false);
                    }
                    if (GameMapData.GetIsLevelSettlementUICLose())
                    {
                        GameMapData.SetisLevelSettlementUICLose(false);
                    }
                }
            }
        }

        /// <summary>
        /// 头像移动到下一关
        /// </summary>
        private void PlayHeadProtraitMoveAnim()
        {
            // At level 280 with 280 passed there is nowhere to move, so only the move mode ends
            // and scrolling is turned back on.
            if (GameInfoManager.CreateInstance().highestPassedLevel == 280 && level == 280)
            {
                mControl.mMoveAnim = false;
                CommonUtil.SetScrollStatus(true);
            }
            else
            {
                int maxlevel = GameInfoManager.CreateInstance().highestPassedLevel;
                // Only the highest passed level's button moves the portrait. The calls from
                // several dialogs all end here, so the guard keeps other buttons from moving it.
                if (level == maxlevel)
                {
                    // Records the level the portrait now stands on, one past the highest passed
                    // level.
                    GameInfoManager.CreateInstance().headIconMoveLevel = GameInfoManager.CreateInstance().highestPassedLevel + 1;
                    CommonUtil.SetActiveSafe(mSelectAnim, false);
                    float moveTime = 1.4f;
                    // headEndPos must already have been set by GetHeadProtraitPos on the next
                    // level's button, which Start runs in the same refresh.
                    moveTweener = mHeadProtrait.transform.DOMove(headEndPos, moveTime, false);
                    headPortrait.GetComponent<Animation>().Stop();
                    // Restores scrolling, ends the move mode and refreshes the map before any
                    // follow-up dialog opens.
                    moveTweener.OnComplete(() =>
                    {
                        headPortrait.GetComponent<Animation>().Play();
                        CommonUtil.SetScrollStatus(true);
                        mControl.mMoveAnim = false;
                        mControl.ForceRefresh();
                        if (GameMapData.IsFromNextButtonClick())
                        {
                            GameMapData.SetIsFromNextButtonClick(false);
                            // When the player came from a Next button, the next level's dialog
                            // opens, provided LevelConfig has a level with id + 1.
                            if (mLevelInfo != null)
                            {
                                LevelInfo nextLevelInfo = LevelConfig.Instance.GetLevelInfo(mLevelInfo.levelId + 1);
                                if (nextLevelInfo != null)
                                {
                                    mControl.ShowNextLevelDialg(nextLevelInfo);
                                }
                            }
                        }
                        else if (QSingleton<WinStreakLevelActivities>.Instance().IsInAct()
                            && level >= QSingleton<WinStreakLevelActivities>.Instance().GetWSStartLevel() - 1
                            && GameMapData.GetIsLevelSettlementUICLose())
                        {
                            GameMapData.SetisLevelSettlementUICLose(false);
                            QSingleton<WinStreakLevelActivities>.Instance().ShowActMainWhenQuitOrStop(-2);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Both callbacks clear the shared dialog flag and move the portrait. The first also asks
        /// the map to update its level buttons, but only when mControl exists.
        /// </summary>
        public void SetLevelRush()
        {
            isLevelRushDialogOpen = true;
            MapTopPanelControl.Instance.ShowLevelRushDialog(true, new VoidDelegate(() =>
            {
                if (mControl != null)
                {
                    mControl.UpdateLevelBtn();
                    isLevelRushDialogOpen = false;
                    PlayHeadProtraitMoveAnim();
                }
            }), new VoidDelegate(() =>
            {
                isLevelRushDialogOpen = false;
                PlayHeadProtraitMoveAnim();
            }), false);
        }

        public void StartGiftBoxAnim(GiftBoxControl.BoxType type)
        {
            Debug.Log("StartGiftBoxAnim ------------------");
            mGiftBoxControl.ShowGiftBox(type);
        }

        /// <summary>
        /// Returns the gift-box object; the logs show its screen position.
        /// </summary>
        public GameObject GetGiftBox()
        {
            Debug.Log("GetGiftB ox sss mGiftBoxObj=" + mGiftBoxObj + "===" + Camera.main.WorldToScreenPoint(mGiftBoxObj.transform.position));
            Debug.Log("GetGiftBox ------------------" + Camera.main.WorldToScreenPoint(mGiftBoxObj.transform.localPosition) + " position=" + mGiftBoxObj.transform.position);
            return mGiftBoxObj;
        }

        public void DisMissGiftBox()
        {
            Debug.Log("Levelbtncontrol DisMissGiftBox -----------");
            mGiftBoxControl.DisAppearGiftBox();
        }

        /// <summary>
        /// 播放宝箱打开动画
        /// </summary>
        private void PlayAnimJewelbox()
        {
            // Reset first so the closed box is visible and its lid hidden when the Animator flag
            // starts the open animation.
            JewelboxReset();
            mJewelbox.gameObject.GetComponent<Animator>().SetBool("JewelboxPlay", true);
            StartCoroutine("PlayJewelOpenSound");
        }

        /// <summary>
        /// The open sound plays 1 s after the animation starts, and the reward dialog 2.5 s after
        /// that.
        /// </summary>
        IEnumerator PlayJewelOpenSound()
        {
            yield return new WaitForSeconds(1f);
            SoundControl.Instance.PlayJewelOpen();
            StartCoroutine("ShowJewelBoxOpenedDialog");
        }

        IEnumerator ShowJewelBoxOpenedDialog()
        {
            yield return new WaitForSeconds(2.5f);
            // Level 280 skips the coin reward: it shows the all-levels-completed dialog, stops the
            // idle animation, destroys the box at once and goes straight to the rate check.
            if (mLevelInfo != null && mLevelInfo.levelId == 280 && !isShowJewelBoxDialog)
            {
                isShowJewelBoxDialog = true;
                SetJewelBoxHasOpened();
                CommonTipUI.Instance.ShowCompletedAllLevelDialogUI(new VoidDelegate(() => { }));
                CancelInvoke("JewelboxRotateAnim");
                CancelInvoke("JewelboxReset");
                DestroyObject(mJewelbox.gameObject);
                CheckRate();
            }
            else if (mLevelInfo != null && !isShowJewelBoxDialog)
            {
                isShowJewelBoxDialog = true;
                SoundControl.Instance.PlayDialogButtonClick();
                GameData.Instance.currentLevelInfo = mLevelInfo;
                JewelBoxOpenedDialogUI dialog = CommonTipUI.Instance.GetJewelBoxOpenedDialog();
                dialog.Show(mLevelInfo);
                dialog.SetGetButtonClickHandle(new JewelBoxOpenedDialogUI.OnGetButtonClickHandle(OnGetButtonClick));
                dialog.SetCloseButtonClickHandle(new JewelBoxOpenedDialogUI.OnGetCloseButtonClickHandle(OnCloseButtonClick));
            }
        }

        /// <summary>
        /// Closing the dialog still grants the coins, exactly like the get button.
        /// </summary>
        private void OnCloseButtonClick()
        {
            OnGetButtonClick();
        }

        private void OnGetButtonClick()
        {
            // Level 5 stores an extra archive value when its box reward is taken.
            if (level == 5)
            {
                ArchiveManager.SetString("Lv5SendCoins", "2");
            }
            // The 0.8 s delay gives the dialog time to close before the coins fly; the idle box
            // animation is stopped for good.
            Invoke("PlayCoinsFlyAnim", 0.8f);
            CancelInvoke("JewelboxRotateAnim");
            CancelInvoke("JewelboxReset");
        }

        /// <summary>
        /// 金币飞行动画
        /// </summary>
        private void PlayCoinsFlyAnim()
        {
            // The single coin starts at 0.1 scale at the box and serves as the start point of the
            // coin flight.
            CommonUtil.SetActiveSafe(mOneCoins.gameObject, true);
            mOneCoins.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            int num = 1;
            // getFromName climbs from this button to the ancestor named Canvas, where the CoinsFly
            // object is looked up.
            Transform canvas = getFromName(transform, "Canvas", ref num);
            Transform coinsFly = canvas.Find("CoinsFly");
            if (coinsFly != null && coinsFly.gameObject != null)
            {
                CoinsFlyControl coinsFlyControl = coinsFly.gameObject.GetComponent<CoinsFlyControl>();
                coinsFlyControl.startPos = mOneCoins.transform.position;
                coinsFlyControl.isCoinsFly = true;
                // Sets the coin amount from this level's LevelInfo; the control calls
                // FlyAnimCompleted when the flight ends.
                coinsFlyControl.goldNum = mLevelInfo.goldNum;
                coinsFlyControl.SetFlyAnimCompleted(new CoinsFlyControl.FlyAnimCompleted(FlyAnimCompleted));
            }
        }

        /// <summary>
        /// Marks the box opened, shows the particle object, then fades the box to transparent over
        /// 2.2 s before destroying it and running the rate check.
        /// </summary>
        private void FlyAnimCompleted()
        {
            SetJewelBoxHasOpened();
            CommonUtil.SetActiveSafe(mPSGameObject, true);
            DOTween.ToAlpha(() => mJewelbox.color, c => mJewelbox.color = c, 0f, 2.2f).OnComplete(() =>
            {
                DestroyObject(mJewelbox.gameObject);
                CheckRate();
            });
        }

        /// <summary>
        /// 设置宝箱已打开
        /// </summary>
        private void SetJewelBoxHasOpened()
        {
            if (mJewelbox != null && !mJewelbox.IsDestroyed())
            {
                mJewelbox.gameObject.GetComponent<Animator>().enabled = false;
            }
            foreach (Transform child in mJewelbox.transform)
            {
                CommonUtil.SetActiveSafe(child.gameObject, false);
            }
            if (mControl.jewelboxList.Remove(level))
            {
                int[] jewelboxArray = mControl.jewelboxList.ToArray();
                string jewelboxString = string.Empty;
                for (int i = 0; i < jewelboxArray.Length; i++)
                {
                    jewelboxString += jewelboxArray[i].ToString();
                    if (i < jewelboxArray.Length - 1)
                    {
                        jewelboxString += ",";
                    }
                }
                PlayerPrefs.SetString(CommonDefine.JEWELBOX, jewelboxString);
            }
        }

        /// <summary>
        /// Recursive upward search. num starts at 1 and each call adds one before comparing names,
        /// so with num reaching 10 the search stops after nine transforms (the start and eight
        /// ancestors) and returns null.
        /// </summary>
        private Transform getFromName(Transform tsf, string name, ref int num)
        {
            if (num == 10)
            {
                return null;
            }
            num = num + 1;
            if (tsf.name.Equals(name))
            {
                return tsf;
            }
            return getFromName(tsf.parent.transform, name, ref num);
        }

        /// <summary>
        /// The rate dialog opens only if the rate button was never clicked ("Y" in the archive) and
        /// this level's config asks for a rate guide. Its close handler continues the chain;
        /// otherwise RateDialogClose runs at once.
        /// </summary>
        private void CheckRate()
        {
            SetJewelBoxHasOpened();
            Debug.Log("CheckRate invoke");
            bool isRateClicked = ArchiveManager.GetString(CommonDefine.LevelRateButtonClicked).Equals("Y");
            if (!isRateClicked)
            {
                bool needRateGuide = LevelConfig.Instance.GetLevelInfo(mLevelInfo.levelId).needRateGuide;
                if (needRateGuide)
                {
                    mRateDialogUI = CommonTipUI.Instance.GetRateDialog();
                    mRateDialogUI.GetComponent<RateManager>().CheckLevel(mLevelInfo.levelId);
                    mRateDialogUI.GetComponent<RateManager>().CallBackClosehandle(new RateManager.OnRateCloseHandle(RateDialogClose));
                    return;
                }
            }
            RateDialogClose();
        }

        /// <summary>
        /// Fires the coin-change event and hands it PlayHeadProtraitMoveAnim as its callback, so
        /// the treasure-box path also ends with the portrait move.
        /// </summary>
        private void RateDialogClose()
        {
            GameInfoManager.CreateInstance().ExpendCoinsChangedEvent(true, new VoidDelegate(PlayHeadProtraitMoveAnim));
        }

        /// <summary>
        /// Plays the press animation, then handles the click one frame later in
        /// BtnOnClickWithInterval.
        /// </summary>
        public void BtnOnClick()
        {
            GetComponent<Animation>().Play();
            StartCoroutine(BtnOnClickWithInterval());
        }

        /// <summary>
        /// The child button is disabled while the click is handled. With no lives left the life
        /// purchase opens; otherwise the level task tip opens, and its confirm callback loads the
        /// game scene.
        /// </summary>
        IEnumerator BtnOnClickWithInterval()
        {
            yield return new WaitForEndOfFrame();
            GetComponentInChildren<Button>().enabled = false;
            SoundControl.Instance.PlayDialogButtonClick();
            if (mLevelInfo != null)
            {
                GameData.Instance.currentLevelInfo = mLevelInfo;
                if (GameInfoManager.CreateInstance().lifeAmount < 1)
                {
                    MapTopPanelControl.Instance.PurchaseLife();
                }
                else
                {
                    CommonTipUI.Instance.ShowLevelTaskTip(mLevelInfo, "LevelMap", new VoidDelegate(() =>
                    {
                        GameData.Instance.LoadSence(SenceType.Game);
                    }), -2);
                }
            }
            GetComponentInChildren<Button>().enabled = true;
        }

        /// <summary>
        /// A reached level whose box is unopened plays the open animation once. A level ahead of
        /// the player instead shows the JewelBoxUI panel under the Canvas after the tip-canvas hide
        /// delay. The current level counts as reached.
        /// </summary>
        public void JewelboxOnClick()
        {
            if (level <= GameInfoManager.CreateInstance().highestPassedLevel && mControl.jewelboxList.Contains(level) && !isPlayAnimJewelbox)
            {
                PlayAnimJewelbox();
                isPlayAnimJewelbox = true;
            }
            else if (level > GameInfoManager.CreateInstance().highestPassedLevel)
            {
                StartCoroutine(jewelBoxUiDisplay());
                SoundControl.Instance.PlayDialogButtonClick();
            }
        }

        IEnumerator jewelBoxUiDisplay()
        {
            yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);
            GameObject rootObj = GameObject.Find("Canvas");
            GameObject jewelBoxRushUi = rootObj.transform.Find("JewelBoxUI").gameObject;
            CommonUtil.SetActiveSafe(jewelBoxRushUi, true);
        }

        /// <summary>
        /// isGiftboxOpen is the open flag of the matching box; when it is set, the tip is already
        /// showing and the tap is ignored after the click sound. The box type comes from
        /// mGiftBoxControl, which GiftBoxShow sets before calling here.
        /// </summary>
        public void AutoOpenLevelRushSendGift(bool isGiftboxOpen)
        {
            SoundControl.Instance.PlayDialogButtonClick();
            GiftBoxControl.BoxType boxType = mGiftBoxControl.mBoxType;
            if (isGiftboxOpen)
            {
                Debug.Log("GiftboxOpened return " + boxType);
                return;
            }
            string giftboxLevel = boxType == GiftBoxControl.BoxType.Box1 ? ArchiveManager.GetString(CommonDefine.GIFTBOX1_LEVEL) : ArchiveManager.GetString(CommonDefine.GIFTBOX2_LEVEL);
            if (!string.IsNullOrEmpty(giftboxLevel))
            {
                // A gift stored for a level beyond the one after the highest passed level has not
                // been reached yet. Only a tip is shown, in the Christmas style during the
                // Christmas event. The box counts as open until the tip closes.
                if (int.Parse(giftboxLevel) >= GameInfoManager.CreateInstance().highestPassedLevel + 1)
                {
                    SetGiftboxOpen(boxType, true);
                    if (LevelRushManager.IsChristmasLevelRush() == LevelRushManager.LevelRushType.ChristmasLevelRush)
                    {
                        CommonTipUI.Instance.ShowSantaLevelRushClickTip(new VoidDelegate(() =>
                        {
                            SetGiftboxOpen(boxType, false);
                        }));
                    }
                    else
                    {
                        CommonTipUI.Instance.ShowLevelRushClickTip(new VoidDelegate(() =>
                        {
                            SetGiftboxOpen(boxType, false);
                        }));
                    }
                    Debug.Log("LevelRushOnClick giftBox1Level =show ShowLevelRushClickTip 1");
                }
                else
                {
                    // The gift level has been passed, so the reward for this box is shown.
                    CommonTipUI.Instance.ShowGiftReward(mLevelInfo, level, boxType);
                }
            }
        }

        /// <summary>
        /// Only Box1 and Box2 have flags; any other type changes nothing.
        /// </summary>
        private void SetGiftboxOpen(GiftBoxControl.BoxType type, bool open)
        {
            if (type == GiftBoxControl.BoxType.Box1)
            {
                isGiftbox1Open = open;
            }
            else if (type == GiftBoxControl.BoxType.Box2)
            {
                isGiftbox2Open = open;
            }
        }

        /// <summary>
        /// Passes the open flag that matches the current box type; any other type does nothing.
        /// </summary>
        public void LevelRushOnClick()
        {
            switch (mGiftBoxControl.mBoxType)
            {
                case GiftBoxControl.BoxType.Box1:
                    AutoOpenLevelRushSendGift(isGiftbox1Open);
                    break;
                case GiftBoxControl.BoxType.Box2:
                    AutoOpenLevelRushSendGift(isGiftbox2Open);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Cancels every Invoke and InvokeRepeating on this component, including the repeating box
        /// animation and any pending reset or coin flight.
        /// </summary>
        public void OnDestroy()
        {
            CancelInvoke();
        }
        #endregion
        #endregion
    }
}
