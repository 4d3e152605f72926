/*
 * Drives one prop button: its icon, count badge, add button and selection frame, plus click
 * handling and the first-time tutorial for that prop. GamePropsUI supplies the PropsInfo and
 * selection callback through SetPropsInfo. UpdateContent and RefreshPropsNum redraw the button
 * from the live count and the unlock state. A click first passes through game-state and tutorial
 * filters, and SelectProps then toggles selection and reports the result through the callback.
 * When the current level is the prop's unlock level, the item subscribes to GameController's
 * tutorial event. That handler may first offer the prop as a gift, and then activates the teaching
 * canvas. m_CanOpenAgain lets GamePropsUI skip the buy tip during the automatic reselect after a
 * purchase.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

namespace ZalvoRo
{
    public class PropsItemUI: MonoBehaviour,IPointerClickHandler{

        //道具图标
        public UnityEngine.UI.Image m_PropsImage;
        public GameObject m_AddPropsObj;//增加道具按钮
        public UnityEngine.UI.Image m_propsNumObj;//道具数量
        public Text m_propsNumText;//道具数量文本

        public GameObject m_PropsLockObj;//道具锁的图标
        public GameObject m_SelectObj;//选中标志

        private PropsInfo mPropsInfo;
        /// <summary>
        /// UpdateContent runs only after both Start and SetPropsInfo have happened, in either
        /// order: Start draws if info is already set, and SetPropsInfo redraws only after Start.
        /// </summary>
        private bool mStarted = false;
        /// <summary>
        /// This is set only in UpdateContent; until that runs it is false, and SelectProps treats
        /// the prop as locked.
        /// </summary>
        private bool mUnlock = false;
        private OnSelectedPropsItem mOnSelectedProps;
        private bool mSelected;
        private Vector3 mPropItemPosition;

        /// <summary>
        /// GoToTeach assigns this; while it is set, the next selection enters the tutorial branch
        /// in SelectProps.
        /// </summary>
        private TeachInSidePropsManager manager;
        /// <summary>
        /// While true, selection toggles are blocked until OnTeachInSidePropsEnd resets it.
        /// </summary>
        private bool isTeachSelected=false;

        void Start()
        {            
            if (!mStarted)
            {
                UpdateContent();
                mStarted = true;
            }
        }

        /// <summary>
        /// 刷新状态
        /// </summary>
        public void UpdateContent()
        {            
            if (mPropsInfo != null)
            {
                // Unlocking is judged against the next level to play. For example,
                // highestPassedLevel 25 gives 26, so a prop with unlockLevel 26 counts as
                // unlocked.
                int highestPassedLevel = GameInfoManager.CreateInstance().highestPassedLevel + 1;
                mUnlock = highestPassedLevel >= mPropsInfo.unlockLevel;

                m_PropsImage.gameObject.SetActive(true);

                //目前游戏内道具图片一样
                m_PropsImage.sprite = GameResourceConfig.Instance.GetPropsSprite(mPropsInfo.propsId, mUnlock);

                // The lock icon is always hidden here; a locked prop is shown through the sprite
                // chosen with mUnlock and the gray badge background.
                m_PropsLockObj.SetActive(false);
                m_SelectObj.SetActive(mSelected);

                if (mPropsInfo.propsNum > 0)
                {
                    ShowPropNumImage();
                    m_AddPropsObj.SetActive(false);
                    m_propsNumText.text = "" + mPropsInfo.propsNum;
                }
                else
                {
                    // The add button appears only for an unlocked prop that has no stock left.
                    m_AddPropsObj.SetActive(mUnlock);
                    SetNumImage(false);
                }              
             }
        }

        /// <summary>
        /// 展示数量图片
        /// </summary>
        void ShowPropNumImage()
        {
            // A selected item shows its frame instead of the count badge.
            if (!mSelected)
            {
                SetNumImage(true);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // For props bought in game, clicks are dropped while the game is processing or while a
            // tutorial is running.
            if (mPropsInfo.buyInGame == true)
            {
                //若玩家还在关卡界面，无反应  
                if (GameController.Instance.InProcessing || (TeachManager.Instance != null && TeachManager.Instance.isInTeach))
                {
                    return;
                }
            }          

            //若首关设定有隐藏部分道具
            if(LevelTaskTipUI.Instance!=null && LevelTaskTipUI.Instance.m_TeachingProps>0)
            {
                if(mPropsInfo.propsId == LevelTaskTipUI.Instance.m_TeachingProps && LevelTaskTipUI.Instance.HasPropsSelected == false)
                {

                    DoClick();
                }
            }
            else
            {
                //若初始道具状态为锁定状态，当展示过解锁动画和恭喜弹窗后可解锁
                if(TeachInSidePropsManager.Instance!=null)
                {
                    // While the inside-props tutorial exists, only the prop whose effect type it
                    // teaches responds.
                    if(TeachInSidePropsManager.Instance.mPropEffectType == mPropsInfo.effectType)
                    {
                        DoClick();
                    }
                }
                else
                {
                    DoClick();
                }
               
            }
        }


        /// <summary>
        /// 当点击该道具item时
        /// </summary>
        void DoClick()
        {

            //点击道具播放音效
            SoundControl.Instance.PlayButtonClick();

            SelectProps();
        }
        

        /// <summary>
        /// 选择道具
        /// </summary>
        void SelectProps()
        {
            if (mUnlock)
            {
                if (mPropsInfo.propsNum > 0)
                {
                    //当且仅当教学为满足教学条件时且点击了，不执行下面逻辑
                    if(isTeachSelected == true)
                    {
                        return;
                    }

                    // Toggle off: clear the frame and bring the count badge back.
                    if (mSelected)
                    {
                        mSelected = false;
                        m_SelectObj.SetActive(false);

                        if (mPropsInfo.propsNum > 0)
                        {
                            //关掉交换高亮部分
                            if (mPropsInfo.effectType == PropsEffectType.SwapChess)
                            {
                                GameObject target1 = GameObject.FindGameObjectWithTag("Switch");
                                GameObject target2 = GameObject.FindGameObjectWithTag("TargetGlow");
                                if (target1 != null && target2 != null)
                                {
                                    Destroy(target1);
                                    Destroy(target2);
                                }
                            }
                            ShowPropNumImage();
                        }
                        else
                        {
                            SetNumImage(false);
                        }
                    }
                    else
                    {
                        mSelected = true;
                        m_SelectObj.SetActive(true);

                        //多余操作，之前添加，导致报错，再添加
                        if (mPropsInfo.effectType != PropsEffectType.SwapChess)
                        {
                            GameObject target1 = GameObject.FindGameObjectWithTag("Switch");
                            GameObject target2 = GameObject.FindGameObjectWithTag("TargetGlow");
                            if (target1 != null && target2 != null)
                            {
                                Destroy(target1);
                                Destroy(target2);
                            }
                        }
                        SetNumImage(false);
                    }

                    // GamePropsUI uses the new state to start or end the prop's use.
                    if (mOnSelectedProps != null)
                    {
                        mOnSelectedProps(this, mSelected);
                    }

                    //若为教学模式,播放一次教学动画
                    if(manager!=null && TeachInSidePropsManager.Instance !=null)
                    {
                        isTeachSelected = true;
                        manager.OnTeachPropsSelected();
                        manager.SetTeachEnd(OnTeachInSidePropsEnd);
                    }
                    else
                    {
                        isTeachSelected = false;
                    }
                    

                }
                else
                {
                    //优化：；当数量为0时，先关闭切换的高亮显示
                    if (mPropsInfo.effectType != PropsEffectType.SwapChess)
                    {
                        // With zero stock, any swap highlight is cleared only in the scene named
                        // "Game".
                        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Game")
                        {
                            GameObject target1 = GameObject.FindGameObjectWithTag("Switch");
                            GameObject target2 = GameObject.FindGameObjectWithTag("TargetGlow");

                            if (target1 != null && target2 != null)
                            {
                                Destroy(target1);
                                Destroy(target2);
                            }
                        }
                    }

                    //数量为0
                    if (mOnSelectedProps != null)
                    {
                        // Zero stock always reports selected = true, which sends GamePropsUI to
                        // its buy path, since the count there is also zero.
                        mOnSelectedProps(this, true);
                    }
                }
            }
            else
            {
                int unlockLevel = mPropsInfo.unlockLevel;
                // The localized text is looked up by key and formatted with unlockLevel as
                // argument {0}; a translation without {0} would not show the level.
                string unlockText = string.Format(I2.Loc.ScriptLocalization.Get("Available since level 26 completed"), unlockLevel);//"Props will be available \n since level {0} completed";
                AndroidMethodUtil.ShowAndroidToast(unlockText, 0);
            }
        }

        public void SetPropsInfo(PropsInfo propsInfo, OnSelectedPropsItem onSelectedProps)
        {
            mPropsInfo = propsInfo;
            mOnSelectedProps = onSelectedProps;
            if (mStarted)
            {
                UpdateContent();
            }

            //如果是第一次解锁教学阶段，解锁监听
            int unlockLevel=GameInfoManager.CreateInstance().highestPassedLevel+1;
            if (unlockLevel == mPropsInfo.unlockLevel)
            {
                if(GameController.Instance!=null && GameController.Instance.levelInfo.levelId == unlockLevel)
                {
                     StartTeachInSideProps();
                }        
            }      
        }

        /// <summary>
        /// 设置道具位置
        /// </summary>
        /// <param name="positon"></param>
        public void SetPropsPosition(Vector3 positon)
        {
            mPropItemPosition = positon;
        }

        public PropsInfo GetPropsInfo()
        {
            return mPropsInfo;
        }

        /// <summary>
        /// 道具被使用过了
        /// </summary>
        public void UseFinished()
        {
            // This clears the selection and redraws the count; it is called when a use ends or
            // when another prop is selected instead.
            mSelected = false;
            m_SelectObj.SetActive(false);//选中框取消
            RefreshPropsNum();
        }

        /// <summary>
        /// 道具购买成功后，刷新状态
        /// </summary>
        public void AutoRefreshAndBuyProp()
        {
            //此时若是玩家自动刷新道具后，直接执行消除逻辑
            if (GameMapData.GetHasClickPruchasePropBtn())
            { 
                // Coins are spent only if stock is empty and coins cover the price. For example,
                // price 100 with 250 coins leaves 150 and adds buyPropsNum units. Otherwise
                // nothing is bought, and the purchase-click flag stays set.
                if(mPropsInfo.propsNum<=0 && GameInfoManager.CreateInstance().coinAmount >= mPropsInfo.buyPropsPrice)
                {                          
                    GameInfoManager.CreateInstance().SpendCoins(mPropsInfo.buyPropsPrice);
                    GameInfoManager.CreateInstance().AddTools(mPropsInfo.propsId + "", mPropsInfo.buyPropsNum);
                    GameMapData.SetHasClickPurchase(false);
                }
                
                //先刷新道具数量
                RefreshPropsNum();    

                // While this is false, a SelectProps call that still sees zero stock reports
                // selected = true, and GamePropsUI returns without opening another buy tip.
                m_CanOpenAgain = false;

                //自动打开一次道具
                SelectProps();

                m_CanOpenAgain = true;
            }
            else
            {
                //先刷新道具数量
                RefreshPropsNum();
            }

        }

        /// <summary>
        /// The count is read fresh from GameInfoManager on each access, so the badge shows the
        /// stock after any purchase or use.
        /// </summary>
        public void RefreshPropsNum(bool isPurchaseSuccess=false)
        {
            if (mPropsInfo.propsNum > 0)
            {
                if (isPurchaseSuccess)
                {
                    //购买道具动画
                    SetNumImage(mSelected ? false : true);
                }
                else
                {
                    ShowPropNumImage();
                }
                m_AddPropsObj.SetActive(false);
                m_propsNumText.text = "" + mPropsInfo.propsNum;
            }
            else
            {
                //显示灰背景
                m_AddPropsObj.SetActive(mUnlock);
                SetNumImage(false);
            }
        }

        private void SetPropImageRect()
        {
            m_PropsImage.SetNativeSize();
        }

        void SetNumImage(bool isActive)
        {
            m_propsNumObj.gameObject.SetActive(isActive);

            // The badge background follows the unlock state, and the icon is resized to its
            // sprite's native size each time.
            if (mUnlock)
            {
                m_propsNumObj.sprite = GameResourceConfig.Instance.GetNormalUsedSprite("game_props_number_bg");
            }
            else
            {
                m_propsNumObj.sprite = GameResourceConfig.Instance.GetNormalUsedSprite("game_props_number_bg_gray");
            }
            m_PropsImage.SetNativeSize();
        }

        //自动购买道具并打开道具期间，禁止再次打开购买弹窗
        private bool m_CanOpenAgain = true;

        public bool CanOpenAgain()
        {
            return m_CanOpenAgain;
        }


        /// <summary>
        /// This is the signature GamePropsUI.OnSelectedPropsItem matches; the bool is the item's
        /// new selection state.
        /// </summary>
        public delegate void OnSelectedPropsItem(PropsItemUI propsItem, bool selected);



        /// <summary>
        /// 如果对应道具解锁，玩家处于游戏界面，则开启教学监听事件
        /// </summary>
        private void StartTeachInSideProps()
        {
            //根据道具类型，分别解锁
            switch (mPropsInfo.effectType)
            {
                case PropsEffectType.ElimOne:
                    //锤子只监听一次
                    if (ArchiveManager.GetString("ElimOne_HasTeach").Equals("2")==false)
                    {
                        GameController.Instance.OnInSidePropsTeachProcess += this.OnTeachInSideProps;
                    }
                    break;
                case PropsEffectType.ElimRow:
                    if (ArchiveManager.GetString("ElimRow_HasTeach").Equals("2")==false)
                    {
                        GameController.Instance.OnInSidePropsTeachProcess += this.OnTeachInSideProps;
                    }
                    break;
                case PropsEffectType.ElimColumn:
                    if (ArchiveManager.GetString("ElimColum_HasTeach").Equals("2")==false)
                    {
                        GameController.Instance.OnInSidePropsTeachProcess += this.OnTeachInSideProps;
                    }
                    break;
                case PropsEffectType.SwapChess:
                    if (ArchiveManager.GetString("SwapChess_HasTeach").Equals("2")==false)
                    {
                        GameController.Instance.OnInSidePropsTeachProcess += this.OnTeachInSideProps;
                    }
                    break;
            }
        }


        /// <summary>
        /// 各自道具显示从小变大的教学进度, 只执行第一次
        /// </summary>
        private void OnTeachInSideProps()
        {
            //教学弹窗来自：消除5-5，首次通关5-7，完整的 true，若是只是闭合关卡5-5或用了提示道具5-7，为 false
            bool hasGain = false;
            // hasGain is true when the prop's "_GiveCoin" key holds "2"; any other effect type
            // leaves it false.
            switch (mPropsInfo.effectType)
            {
                case PropsEffectType.ElimOne:

                    if (ArchiveManager.GetString("ElimOne_HasTeach_GiveCoin").Equals("2"))
                        { hasGain = true; }

                    break;
                case PropsEffectType.ElimRow:
                    if (ArchiveManager.GetString("ElimRow_HasTeach_GiveCoin").Equals("2"))
                        { hasGain = true; }
                    break;
                case PropsEffectType.ElimColumn:

                    if (ArchiveManager.GetString("ElimColum_HasTeach_GiveCoin").Equals("2"))
                        { hasGain = true; }
                    break;
                case PropsEffectType.SwapChess:

                    if (ArchiveManager.GetString("SwapChess_HasTeach_GiveCoin").Equals("2"))
                        { hasGain = true; }
                    break;
                default:
                    break;
            }

            // If the prop was already granted, the tutorial starts directly; otherwise a gift tip
            // is shown first, and the tutorial starts only if that tip reports success.
            if (hasGain==true)
            {
                //获得教学资格，显示初步动画
                GoToTeach();
            }
            else
            {
                //显示弹窗，询问是否赠送道具
                CommonTipUI.Instance.ShowGiveLockedPropsTip(mPropsInfo, delegate
                 (bool isSuccess) {

                     if (isSuccess)
                     { 
                            //执行初步教学动画。点击即可
                            GoToTeach();
                        }
                 });
            }
        }

        /// <summary>
        /// 执行初步教学动画。点击即可
        /// </summary>
        private void GoToTeach()
        {
            //显示提示小于圈进度
            GameObject UIcamera = GameObject.Find("UICamera");
            Debug.Log(UIcamera.name);

            // The teaching canvas is found by name as a child of the "UICamera" object and
            // switched on.
            GameObject teachProp = UIcamera.transform.Find("TeachInSidePropsCanvas").gameObject;
            Debug.Log(teachProp.name);

            teachProp.SetActive(true);

            //显示置顶高度
            UpdateContent();

            manager = teachProp.GetComponent<TeachInSidePropsManager>();
            // The overlay gets the effect type and the screen position that GamePropsUI stored
            // through SetPropsPosition.
            manager.SetPropsEffectType(mPropsInfo.effectType, mPropItemPosition);
        }

        /// <summary>
        /// The manager calls this when the tutorial ends, which lets SelectProps toggle selection
        /// again.
        /// </summary>
        private void OnTeachInSidePropsEnd()
        {
            //教学结束
            isTeachSelected = false;

        }
    }
}
