/*
 * Shows the pre-level dialog with level number, stars, targets and three booster items, and leads
 * either into the game or back to the level map. Show with a level stores the level and scene,
 * sets the canvas camera and shows the dialog; Start then wires the buttons and runs SetTeach and
 * UpdateContent once, and later showings refresh them from the two Show methods. SetTeach runs a
 * one-time booster tutorial on the level where a booster unlocks, disabling close and play until
 * that booster is picked. Play stores the chosen and reward boosters in GameData, plays the hide
 * animation, dismisses the dialog and calls the play callback.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace ZalvoRo
{
    public class LevelTaskTipUI : BaseTipUI
    {
        /// <summary>
        /// Set in Start, so it stays null until a dialog has become active and run Start.
        /// </summary>
        public static LevelTaskTipUI Instance;

        public Text m_LevelText;
        /// <summary>
        /// The Localize component on the level text; its term is the format string for the level
        /// title.
        /// </summary>
        Localize levelLocal;
        public ScoreStarUI m_ScoreStarUI;

        public Text m_TargetText;
        public TargetUI m_TargetUI;

        public PropsItemUI m_AddMovesProps;
        public PropsItemUI m_TNTProps;
        public PropsItemUI m_UniversalProps;


        public Button m_PlayButton;
        public Button m_CloseButton;

        public GameObject mTeachObj;

        public WS_PropsAddShow mWsObj;

        LevelInfo mLevelInfo;

        bool mStarted;

        //新道具状态管理
        public int m_TeachingProps = -1;
        /// <summary>
        /// Boosters chosen for the coming level, each held once; emptied when the dialog is shown
        /// again for a level.
        /// </summary>
        List<PropsInfo> mSelectedPropsList;

        string currentSceneName;

        #region 新手道具教学
        /// <summary>
        /// Each key is set to "2" once play is pressed during that booster's tutorial; SetTeach
        /// reads "2" as already taught.
        /// </summary>
        const string KeyAdd5MovesTeach = "Add5Moves_HasTeach";
        const string KeyTNTTeach = "TNT_HasTeach";
        const string KeyAnyColorTeach = "AnyColor_HasTeach";

        /// <summary>
        /// While any of these three is true the play button ignores clicks; adding a booster to the
        /// selection clears all three.
        /// </summary>
        public bool CanAdd5MovesClick = false; //是否为5摩尔教学关卡
        public bool CanTNTClick = false;
        public bool CanAnyColorClick = false;
        public bool HasPropsSelected = false;
        #endregion


        /// <summary>
        /// Run after the hide animation and dismissal, once play is pressed.
        /// </summary>
        VoidDelegate mOnPlayButtonClick;

        public GameObject tipCanvasAnimObject;

        void Awake()
        {
            levelLocal = m_LevelText.GetComponent<Localize>();
        }

        /// <summary>
        /// mLevelInfo must already be set by Show with a level, because SetTeach here reads its
        /// levelId.
        /// </summary>
        void Start()
        {
            Instance = this;
            if (!mStarted)
            {
                SetTeach();
                m_CloseButton.onClick.AddListener(OnCloseButtonClick);
                m_PlayButton.onClick.AddListener(OnPlayButtonClick);
                m_AddMovesProps.SetPropsInfo(PropsConfig.Instance.GetPropsInfo(PropsEffectType.AddMoves), OnSelectedPropsItem);
                m_TNTProps.SetPropsInfo(PropsConfig.Instance.GetPropsInfo(PropsEffectType.TNT), OnSelectedPropsItem);
                m_UniversalProps.SetPropsInfo(PropsConfig.Instance.GetPropsInfo(PropsEffectType.ElimAnyColor), OnSelectedPropsItem);

                mSelectedPropsList = new List<PropsInfo>();

                // Covers the first showing; later showings rebuild content from Show with a level,
                // which checks mStarted.
                UpdateContent();
                mStarted = true;
            }
            // Back uses the same handler, so it is blocked during a tutorial as well.
            OnBackClick = OnCloseButtonClick;
        }

        /// <summary>
        /// Runs on every enable, including the first one before Start, rebinding the three booster
        /// items to the current configured info.
        /// </summary>
        void OnEnable()
        {
            base.OnEnable();
            m_AddMovesProps.SetPropsInfo(PropsConfig.Instance.GetPropsInfo(PropsEffectType.AddMoves), OnSelectedPropsItem);
            m_TNTProps.SetPropsInfo(PropsConfig.Instance.GetPropsInfo(PropsEffectType.TNT), OnSelectedPropsItem);
            m_UniversalProps.SetPropsInfo(PropsConfig.Instance.GetPropsInfo(PropsEffectType.ElimAnyColor), OnSelectedPropsItem);

        }

        /// <summary>
        /// Does nothing until a level is set. Boss levels show the target text and hide the target
        /// icons; other levels gather target names and counts into a dictionary, e.g. targets ("a",
        /// 10) and ("b", 5) give a two-entry map. A name listed twice makes Dictionary.Add throw.
        /// </summary>
        void UpdateContent()
        {
            if (mLevelInfo != null)
            {
                // The level id fills the term's placeholder, e.g. a term "Level {0}" with levelId
                // 12 gives "Level 12".
                m_LevelText.text = string.Format(ScriptLocalization.Get(levelLocal.Term), mLevelInfo.levelId);
                m_ScoreStarUI.SetStar(mLevelInfo.star);
                Dictionary<string, int> targetDic = new Dictionary<string, int>();
                if (mLevelInfo.gameInfo.bossInfo != null)//BOSS关卡
                {
                    m_TargetUI.gameObject.SetActive(false);
                    m_TargetText.gameObject.SetActive(true);
                }
                else
                {
                    m_TargetUI.gameObject.SetActive(true);
                    m_TargetText.gameObject.SetActive(false);

                    if (mLevelInfo.gameInfo.target != null)
                    {
                        foreach (var targetItem in mLevelInfo.gameInfo.target)
                        {
                            targetDic.Add(targetItem.targetName, targetItem.targetNum);
                        }
                    }
                    m_TargetUI.ShowTarget(targetDic);
                }

                mWsObj.InitView(mLevelInfo.levelId);
            }
        }
        /// <summary>
        /// In the Game scene the canvas tagged MaskCanvas is disabled first, if one exists. On the
        /// level map the dialog canvas renders through the main camera and the play button effect
        /// is reset; in Game its worldCamera is cleared.
        /// </summary>
        public void Show(LevelInfo levelInfo, string sceneName, VoidDelegate onPlayButtonClick)
        {
            mOnPlayButtonClick = onPlayButtonClick;
            mLevelInfo = levelInfo;
            levelLocal = m_LevelText.GetComponent<Localize>();

            if (string.Equals(sceneName, "Game"))
            {
                var mask = GameObject.FindGameObjectWithTag("MaskCanvas");
                if (mask != null)
                {
                    mask.GetComponent<Canvas>().enabled = false;
                }
            }
            DialogUIManager.Instance.ShowDialogUI(this);
            currentSceneName = sceneName;
            if (string.Equals(sceneName, "LevelMap"))
            {
                GetComponent<Canvas>().worldCamera = Camera.main;
                m_PlayButton.GetComponent<ButtonEffect>().ResetButtonEffect();
            }
            else if (string.Equals(sceneName, "Game"))
            {
                GetComponent<Canvas>().worldCamera = null;
            }
            // Before the first Start, Start itself builds the content and creates the list, so
            // only later showings refresh here.
            if (mStarted)
            {
                UpdateContent();
                mSelectedPropsList.Clear();
            }

        }

        /// <summary>
        /// A dialog shown again sets its booster tutorial up anew for the new level once it is
        /// active, so that the tutorial's coroutine can start, and shows the boosters it gives;
        /// the first showing does it in Start.
        /// </summary>
        public override void Show()
        {
            base.Show();
            if (mStarted)
            {
                m_TeachingProps = -1;
                CanAdd5MovesClick = false;
                CanTNTClick = false;
                CanAnyColorClick = false;
                HasPropsSelected = false;
                SetTeach();
                // Counts are refreshed after SetTeach, so the 3 boosters a tutorial grants show up
                // at once.
                UpdatePropsNumber();
            }
        }

        void OnCloseButtonClick()
        {
            // m_TeachingProps holds the taught booster's propsId, or -1 when no tutorial runs; any
            // positive value keeps close inert until Show resets it to -1.
            if (m_TeachingProps > 0)
            {
                return;
            }
            SoundControl.Instance.PlayButtonClick();
            tipCanvasAnimObject.GetComponent<Animation>().Play("HideTipCanvasAnim");
            StartCoroutine(DelayOnCloseButtonClick());

        }

        System.Collections.IEnumerator DelayOnCloseButtonClick()
        {
            if (m_TeachingProps > 0)
            {
                yield break;
            }
            // From the level map the dialog is dismissed only if LevelMap is still the active
            // scene after the wait.
            if (string.Equals(currentSceneName, "LevelMap"))
            {
                
                yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);

                if (string.Equals(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, "LevelMap"))
                {
                    // For the next unpassed level, e.g. highest passed 7 and levelId 8, the
                    // win-streak activity's main view is shown on quitting.
                    if (mLevelInfo.levelId == GameInfoManager.CreateInstance().highestPassedLevel + 1)
                    {
                        WinStreakLevelActivities.Instance().ShowActMainWhenQuitOrStop(ParentGroup);
                    }
                    DialogUIManager.Instance.DismissUI(this);
                }
            }
            else
            {
                yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);

                // From any other scene the level map is loaded before the same win-streak check
                // and dismissal.
                GameData.Instance.LoadSence(SenceType.LevelMap);

                if (mLevelInfo.levelId == GameInfoManager.CreateInstance().highestPassedLevel + 1)
                {
                    WinStreakLevelActivities.Instance().ShowActMainWhenQuitOrStop(ParentGroup);
                }
                DialogUIManager.Instance.DismissUI(this);
            }
            
            
         }


        void OnPlayButtonClick()
        {
            // Clicks do nothing while a tutorial still waits for its booster to be picked.
            if (CanAdd5MovesClick || CanAnyColorClick || CanTNTClick)
            {
                return;
            }
            // Pressing play during a tutorial marks that booster as taught, so SetTeach skips it
            // on later showings.
            if(m_TeachingProps == PropsConfig.Instance.GetPropsInfo(PropsEffectType.AddMoves).propsId)
            {
                ArchiveManager.SetString(KeyAdd5MovesTeach, "2");
            }
            else if (m_TeachingProps == PropsConfig.Instance.GetPropsInfo(PropsEffectType.TNT).propsId)
            {
                ArchiveManager.SetString(KeyTNTTeach, "2");
            }
            else if (m_TeachingProps == PropsConfig.Instance.GetPropsInfo(PropsEffectType.ElimAnyColor).propsId)
            {
                ArchiveManager.SetString(KeyAnyColorTeach, "2");
            }


            GameData.Instance.selectPropsList = mSelectedPropsList;

            // Reward boosters come from the win-streak activity only for the next unpassed level
            // while the activity is running; otherwise a list left from an earlier level is
            // emptied.
            if(mLevelInfo.levelId == GameInfoManager.CreateInstance().highestPassedLevel + 1 && WinStreakLevelActivities.Instance().IsInAct())
            {
                GameData.Instance.rewardPropsList = WinStreakLevelActivities.Instance().GetCurrentLevelPropsList();
            }
            else if(GameData.Instance.rewardPropsList != null)
            {
                GameData.Instance.rewardPropsList.Clear();
            }

            GameData.Instance.currentLevelInfo = mLevelInfo;
            SoundControl.Instance.PlayButtonClick();
            // The disabled button ignores further clicks, so a second press cannot start another
            // coroutine during the wait.
            m_PlayButton.enabled = false;
            m_PlayButton.GetComponent<ButtonEffect>().enabled = true;
            tipCanvasAnimObject.GetComponent<Animation>().Play("HideTipCanvasAnim");
            StartCoroutine(DelayOnPlayButtonClick());
        }

        System.Collections.IEnumerator DelayOnPlayButtonClick()
        {
            yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);
            DialogUIManager.Instance.DismissUI(this);

            EventItemUtil.GetInstance().SaveEventItemToLocal(
                                    "9"
                                    , "", "", "", "", "", "", mLevelInfo.levelId);
            if (mOnPlayButtonClick != null)
            {
                // The button is enabled again only when a callback is set, just before it runs.
                m_PlayButton.enabled = true;
                mOnPlayButtonClick();
            }
        }

        /// <summary>
        /// Called by a booster item when tapped, with selected giving its requested state. During a
        /// tutorial any tap enables play, and tapping the taught booster sets HasPropsSelected. An
        /// owned booster is added once, which clears the three tutorial flags and reports to
        /// TeachPropsManager; deselecting removes it. With none owned, the dialog gives way to the
        /// buy tip and comes back when that tip closes.
        /// </summary>
        void OnSelectedPropsItem(PropsItemUI propsItem, bool selected)
        {
            PropsInfo propsInfo = propsItem.GetPropsInfo();
            if (m_TeachingProps > 0)
            {
                m_PlayButton.enabled = true;
                if (m_TeachingProps == propsInfo.propsId)
                {
                    HasPropsSelected = true;
                }
                else if (m_TeachingProps == propsInfo.propsId)
                {
                    HasPropsSelected = true;
                }
                else if (m_TeachingProps == propsInfo.propsId)
                {
                    HasPropsSelected = true;
                }
            }
            if (propsInfo.propsNum > 0)
            {
                if (selected)
                {
                    if (!mSelectedPropsList.Contains(propsInfo))
                    {
                        mSelectedPropsList.Add(propsInfo);

                        CanAdd5MovesClick = false;
                        CanAnyColorClick = false;
                        CanTNTClick = false;

                        if (TeachPropsManager.Instance != null)
                    {

                        // The play button's world position and rect size go to TeachPropsManager
                        // along with the booster's effect type.
                        float height = m_PlayButton.gameObject.GetComponent<RectTransform>().rect.height;
                        float width = m_PlayButton.gameObject.GetComponent<RectTransform>().rect.width;

                        TeachPropsManager.Instance.OnPropsSelected(propsItem.GetPropsInfo().effectType ,m_PlayButton.transform.position
                            , width
                            , height);
                    }


                    }
                    
                }
                else
                {
                    if (mSelectedPropsList.Contains(propsInfo))
                    {
                        mSelectedPropsList.Remove(propsInfo);
                    }
                }
            }
            else
            {
                // Nothing happens when the item's CanOpenAgain reports false.
                if (!propsItem.CanOpenAgain())
                {
                    return;
                }
                DialogUIManager.Instance.DismissUI(this);
                CommonTipUI.Instance.ShowBuyPropsTip(propsInfo, (isSuccess) =>
                {
                    if (isSuccess)
                    {
                        // Only a successful purchase refreshes the item; either way the dialog is
                        // shown again.
                        propsItem.AutoRefreshAndBuyProp();
                    }
                    DialogUIManager.Instance.ShowDialogUI(this);
                });
            }
        }

        /// <summary>
        /// Set by DialogAnimatorEnd and reset by SetTeach; the tutorial coroutine waits on it
        /// before starting.
        /// </summary>
        bool canShow = false;
        /// <summary>
        /// A tutorial runs only when the shown level is the next unpassed one, equals a booster's
        /// unlock level, and that booster's key does not hold "2"; e.g. highest passed 9, TNT
        /// unlock level 10 and levelId 10 give the TNT tutorial. Boosters are checked in the order
        /// AddMoves, TNT, AnyColor and the first match wins. Close is disabled up front and enabled
        /// again only when no tutorial runs.
        /// </summary>
        void SetTeach()
        {
            canShow = false;
            PropsInfo mAdd5InfoLocal = PropsConfig.Instance.GetPropsInfo(PropsEffectType.AddMoves);
            PropsInfo tntInfoLocal = PropsConfig.Instance.GetPropsInfo(PropsEffectType.TNT);
            PropsInfo AnyColorInfoLocal = PropsConfig.Instance.GetPropsInfo(PropsEffectType.ElimAnyColor);


            int passLevel = GameInfoManager.CreateInstance().highestPassedLevel + 1;
            bool isAdd5Level = (passLevel == mAdd5InfoLocal.unlockLevel && passLevel == mLevelInfo.levelId);
            bool isTNTLevel = (passLevel == tntInfoLocal.unlockLevel && passLevel == mLevelInfo.levelId);
            bool isAnyColorLevel = (passLevel == AnyColorInfoLocal.unlockLevel && passLevel == mLevelInfo.levelId);


            bool hasTeachAdd5 = ArchiveManager.GetString(KeyAdd5MovesTeach).Equals("2");
            bool hasTeachTNT = ArchiveManager.GetString(KeyTNTTeach).Equals("2");
            bool hasTeachAnyColor = ArchiveManager.GetString(KeyAnyColorTeach).Equals("2");

            m_CloseButton.enabled = false;
            if (isAdd5Level && !hasTeachAdd5)
            {
                CanAdd5MovesClick = true;
                // A separate key makes the grant of 3 boosters happen once, even if the tutorial
                // itself is shown again before play is pressed.
                if(!ArchiveManager.GetString("Add5Moves_HasTeach_GiveCoin").Equals("2"))
                {
                    GameInfoManager.CreateInstance().AddTools(mAdd5InfoLocal.propsId.ToString(), 3);
                    ArchiveManager.SetString("Add5Moves_HasTeach_GiveCoin", "2");
                }
                m_PlayButton.enabled = false;
                mTeachObj.SetActive(true);
                m_TeachingProps = mAdd5InfoLocal.propsId;
                m_PlayButton.GetComponent<ButtonEffect>().enabled = false;
                StartCoroutine(StartOutSidePropTeach(PropsEffectType.AddMoves, m_AddMovesProps));
                

            }
            else if (isTNTLevel && !hasTeachTNT)
            {
                CanTNTClick = true;
                if (!ArchiveManager.GetString("TNT_HasTeach_GiveCoin").Equals("2"))
                {
                    GameInfoManager.CreateInstance().AddTools(tntInfoLocal.propsId.ToString(), 3);
                    ArchiveManager.SetString("TNT_HasTeach_GiveCoin", "2");
                }
                m_PlayButton.enabled = false;
                mTeachObj.SetActive(true);
                m_TeachingProps = tntInfoLocal.propsId;
                m_PlayButton.GetComponent<ButtonEffect>().enabled = false;
                StartCoroutine(StartOutSidePropTeach(PropsEffectType.TNT, m_TNTProps));
            }
            else if (isAnyColorLevel && !hasTeachAnyColor)
            {
                CanAnyColorClick = true;
                if (!ArchiveManager.GetString("Universal_HasTeach_GiveCoin").Equals("2"))
                {
                    GameInfoManager.CreateInstance().AddTools(AnyColorInfoLocal.propsId.ToString(), 3);
                    ArchiveManager.SetString("Universal_HasTeach_GiveCoin", "2");
                }
                m_PlayButton.enabled = false;
                mTeachObj.SetActive(true);
                m_TeachingProps = AnyColorInfoLocal.propsId;
                m_PlayButton.GetComponent<ButtonEffect>().enabled = false;

                StartCoroutine(StartOutSidePropTeach(PropsEffectType.ElimAnyColor, m_UniversalProps));
            }
            else
            {
                mTeachObj.SetActive(false);
                m_CloseButton.enabled = true;
                m_PlayButton.enabled = true;
            }
        }
        /// <summary>
        /// Sets canShow, which lets a waiting tutorial coroutine go ahead.
        /// </summary>
        public void DialogAnimatorEnd()
        {
            canShow = true;
        }
        /// <summary>
        /// Waits for the frame end, then polls canShow up to 50 times, each wait at least 0.01 s,
        /// so roughly half a second at most. The tutorial then starts at the booster item's
        /// position whether or not canShow became true.
        /// </summary>
        System.Collections.IEnumerator StartOutSidePropTeach(PropsEffectType type,PropsItemUI item)
        {
            yield return new WaitForEndOfFrame();
            for(int k= 0; k < 50; k++){
                if (canShow)//UI界面弹出之后
                {
                    break;
                }
                yield return new WaitForSeconds(0.01f);
            }

       
                TeachPropsManager.Instance.StartOutSidePropsTeach(type, item.transform.position);  
          
        }


        /// <summary>
        /// Refreshes the owned count shown on all three booster items.
        /// </summary>
        public void UpdatePropsNumber()
        {
            Debug.LogWarning("------UpdatePropsNumber");
            m_AddMovesProps.RefreshPropsNum(true);
            m_TNTProps.RefreshPropsNum(true);
            m_UniversalProps.RefreshPropsNum(true);
        }
    }


}
