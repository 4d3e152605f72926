/*
 * Lazily creates and caches the game's shared popup dialogs, with one CommonTipUI object, itself
 * loaded from Resources on first access to Instance, acting as their parent. Each Show or Get
 * method checks its cached field; when empty it loads a prefab by path from Resources,
 * instantiates it, parents it under this object or under commonCanvas, and stores the component it
 * needs. Later calls reuse that cached component, configure it with the caller's data and
 * callbacks, and then either let it display itself or pass it to DialogUIManager with an Append or
 * Insert show type. The cached fields and commonCanvas are the shared state, so a prefab that
 * fails to load leaves its field null for the configure step that follows.
 */
using UnityEngine;

using LevleMap.UI;
using LevelUI;

namespace ZalvoRo
{   
    /// <summary>
    /// 各种公用的tip,包括购买物品tips，连接connecting的tips，加载中LoadingTips，玩家购买成功tips等。
    /// </summary>
    /// <remarks>时间：2017.04.10</remarks>
    public class CommonTipUI : MonoBehaviour
    {
        #region 私有或者保护变量
        //公共实例
        private static CommonTipUI m_Instance;
        
        /// <summary>
        /// Each of these cached dialog references stays null until its Show or Get method first
        /// runs; after that the same instance is reconfigured on every later call rather than
        /// instantiated again.
        /// </summary>
        private BuyPropsTipUI m_BuyPropsTipUI;          //购买道具
        private LevelTaskTipUI m_LevelTaskTipUI;        //关卡道具提示
        private LevelRushNotOpenDialog m_LevelRushClickTipUI;       //级别冲刺时，并没有打开，点击级别冲刺，显示提示
        /// <summary>
        /// Holds its own instance of the LevelRushRejoinUI prefab, apart from
        /// m_LevelRushRejoinTipUI, so the two rejoin dialogs can hold different callbacks and flags
        /// at the same time.
        /// </summary>
        private LevelRushRejoinDialogUI m_SantaLevelRushClickTipUI;

        private PromotionTip m_PromotionTopUI;          //促进购买产品

        private NoConnectionTip m_NoConnectionUI;      //无连接的提示  

        private LevelRushDialog m_LevelRushTipUI;      //级别冲刺提示UI

        private PurchassSuccessTip m_PurchaseSuccessTipUI;      //购买产品成功

        private PurchassFailureTip m_PurchaseFailedTipUI;       //购买产品失败

        private GiftRewardControl m_GiftRewardUI;        //礼物奖励

        private LevelRushRejoinDialogUI m_LevelRushRejoinTipUI;     //级别冲刺重新加入

        private CompletedAllLevelGiftUI m_CompletedAllLevelUI;      //完成所有关卡提示

        private JewelBoxOpenedDialogUI mJewelBoxOpenedDialogUI;

        private HaveFunDialogUI mRateDialogUI;


        /// <summary>
        /// These public fields are also filled lazily by the purchase-life methods below;
        /// HideInInspector keeps them out of the inspector, but other scripts can still read them
        /// once they have been created.
        /// </summary>
        [HideInInspector]
        public BuyCoinsWithSeeAdUI m_BuyCoinsUI;        // 购买金币

        [HideInInspector]
        public AppStoreUI m_StoreUI;                    //AppStore  

        /// <summary> 购买Life时需要的UI </summary>
        [HideInInspector]
        public BuyLifeWithSeeAdUI m_BuyLifeSeeAdUI;      //buy life by see ad  观看视频 Must be watched.

        [HideInInspector]
        public BuyLifeWithCoins m_BuyLifeUseCoinsUI;    //buy life by use coins  使用金币购买

        [HideInInspector]
        public BuyWithOutCoinsAd m_BuyLifeNothingUI;    // Please watch video to get lives 请你观看视频获取生命

        [HideInInspector]
        public LifeFullAfteSeeAdUI m_BuyLifeAdFullUI;    //lifefull  生命已满
        private AchievementShareUI m_AchievementShareUI;
        private CoinsToLogin m_coinsToLogin;            //登录以获取50金币
        /// <summary>
        /// Stored as a plain GameObject rather than a component, because ShowConnecting only ever
        /// activates the instantiated object and never configures it.
        /// </summary>
        private GameObject m_connectingUI;              //正在连接UI

        private QuitGameTipUI m_QuitGameTipUI;      // 退出游戏时弹出的提示UI

        private WinStreakPropsListUI mWinStreakMainUI;
        private WinStreakRejoinUI mWinStreakRejoinUI;

        private FailWatchVideoUI mFailWatchVideoUI;

        private NoAdsAfterPurchaseUI mNoAdsAfterPurchaseUI;

        #endregion

        #region 公共变量

        /// <summary>
        /// Parent for the WinStreak, FailWatchVideo and NoAdsAfterPurchase dialogs, which use this
        /// field directly, so it must be assigned in the prefab or through GetCommonCanvas before
        /// those methods run.
        /// </summary>
        public Canvas commonCanvas;     //主界面画布，所有的UI显示均在此画布内显示,自然也包括这里面的UI

        #endregion
        #region Unity生命周期函数
        /// <summary>
        /// Clears the static reference when this object is destroyed, so the next read of Instance
        /// loads and instantiates a fresh copy of the prefab.
        /// </summary>
        void OnDestroy()
        {
            m_Instance = null;
        }
        #endregion
        #region 公共函数

        /// <summary>
        /// 公共实例
        /// </summary>
        public static CommonTipUI Instance
        {
            // Lazy singleton: the first read instantiates Resources/Prefabs/CommonTipUI and caches
            // its CommonTipUI component; if the prefab cannot be loaded, the getter returns null
            // and tries the load again on the next read.
            get {
                if (m_Instance == null)
                {
                    GameObject prefab = Resources.Load("Prefabs/CommonTipUI") as GameObject;
                    if (prefab != null)
                    {
                        GameObject prefabInstance = Instantiate(prefab);
                        m_Instance = prefabInstance.GetComponent<CommonTipUI>();
                        // The clone is renamed so that it appears as "CommonTipUI" in the
                        // hierarchy instead of Unity's default name with "(Clone)" added.
                        prefabInstance.name = "CommonTipUI";
                    }
                }
                return m_Instance;
            }
        }
        
        /// <summary>
        /// 购买Props时调用
        /// </summary>
        public void ShowBuyPropsTip(PropsInfo propsInfo, BoolDelegate onFinished, int groupId = -2)
        {
            // Shares m_BuyPropsTipUI with ShowGiveLockedPropsTip, so whichever of the two runs
            // first creates the instance that both of them use.
            if (m_BuyPropsTipUI == null)
            {
                GameObject prefab = Resources.Load("Prefabs/BuyPropsTipCanvas") as GameObject;
                if (prefab != null) {
                    GameObject prefabInstance = Instantiate(prefab);
                    prefabInstance.transform.SetParent(this.transform);
                    m_BuyPropsTipUI = prefabInstance.GetComponent<BuyPropsTipUI>();
                    prefabInstance.name = "BuyPropsTipUI";
                }
            }
        
            // 标记点击购买
            GameMapData.SetHasClickPurchase(false);     
            // -2 is the sentinel meaning "keep the current ParentGroup"; for example, a call with
            // groupId 5 sets ParentGroup to 5, and a later call that leaves out groupId keeps it
            // at 5 because the field is never reset.
            if (groupId != -2)
            {
                m_BuyPropsTipUI.ParentGroup = groupId;
            }
            // The third argument is an empty callback, so only onFinished reports the result back
            // to the caller; this dialog displays itself and is not routed through
            // DialogUIManager.
            m_BuyPropsTipUI.Show(propsInfo, onFinished, 
            ()=> {
            });
        }

        /// <summary>
        /// Follows the same lazy-create pattern; the LevelTaskTipUI shows itself with the level
        /// data and play callback, and parentId uses the same -2 "leave unchanged" convention as
        /// ShowBuyPropsTip.
        /// </summary>
        public void ShowLevelTaskTip(LevelInfo levelInfo, string sceneName, VoidDelegate onPlayButtonClick, int parentId = -2)
        {
            if (m_LevelTaskTipUI == null) {
                GameObject prefab = Resources.Load("Prefabs/LevelTaskTipUI") as GameObject;
                if (prefab != null) {
                    GameObject prefabInstance  = Instantiate(prefab);
                    prefabInstance.transform.SetParent(this.transform);     //父节点设置为commonUI
                    m_LevelTaskTipUI = prefabInstance.GetComponent<LevelTaskTipUI>();
                    prefab.name = "LevelTaskTipUI";
                }
            }

            if (parentId != -2)
            {
                m_LevelTaskTipUI.ParentGroup = parentId;
            }

            m_LevelTaskTipUI.Show(levelInfo, sceneName, onPlayButtonClick);
        }

        /// <summary>
        /// Does nothing when the promotion tip has never been created, so it can be called at any
        /// time without having shown the promotion first.
        /// </summary>
        public void DismissPromotion()
        {
            if (m_PromotionTopUI != null)
            {
                m_PromotionTopUI.Dismiss();
            }
        }
        public Canvas GetCommonCanvas()
        {
            // When no canvas is assigned, builds an empty "CommonCanvas" child at local origin
            // with unit scale and adds a bare Canvas to it; the new canvas is then cached in
            // commonCanvas and returned on every later call.
            if (commonCanvas == null)
            {
                GameObject commmonCanvasInstance = new GameObject("CommonCanvas");
                commmonCanvasInstance.transform.SetParent(this.transform);
                commmonCanvasInstance.transform.localPosition = Vector3.zero;
                commmonCanvasInstance.transform.localScale = Vector3.one;
                commonCanvas = commmonCanvasInstance.AddComponent<Canvas>();
            }
            return commonCanvas;
        }
        
        /// <summary>
        /// 购买crown，packet，花费等App Store GUI
        /// </summary>
        /// <remarks>2017.07.06 更改</remarks>
        public void ShowPurchaseStoreDialog(FruitGoStore.PurchaseProductType type, BoolDelegate onFinished = null)
        {
   
            // The store opens only while GameData reports that no special tip is showing;
            // otherwise the request is dropped with a log message, and onFinished is never
            // invoked.
            if(!GameData.Instance.isHaveSpecialTip){

                if (m_StoreUI == null)
                {
                    // Resources.Load<GameObject> is passed straight into Instantiate here, without
                    // the null check that most other methods in this class perform.
                    GameObject prefabInstance = Instantiate(Resources.Load<GameObject>("Prefabs/Store/AppStorePrefab"));
                    prefabInstance.transform.SetParent(this.transform);     //父节点设置为commonUI
                    m_StoreUI = prefabInstance.GetComponent<AppStoreUI>();
                }
                // SetUIStatus receives the product type and callback on every call, so the single
                // cached store UI is switched to whichever product category was requested last.
                m_StoreUI.SetUIStatus(type, onFinished);

            }else {
                Debug.Log("AppStoreUI: Showing other specialTip, so cant show AppStoreUI.");
            }
        }

        public void ShowAchievementShareUI(Sprite achievementSprite, string textTerm)
        {
            // Uses the same isHaveSpecialTip gate as ShowPurchaseStoreDialog; these two are the
            // only methods in this class that check it.
            if (!GameData.Instance.isHaveSpecialTip)
            {
                if (m_AchievementShareUI == null) {
                    GameObject prefabInstance = Instantiate(Resources.Load<GameObject>("Prefabs/UI/AchievementShareUI"));
                    prefabInstance.transform.SetParent(this.transform);     //父节点设置为commonUI
                    m_AchievementShareUI = prefabInstance.GetComponent<AchievementShareUI>();
                }
                m_AchievementShareUI.SetStatusUI(achievementSprite, textTerm);

            }else {
                Debug.Log("AchievementShareUI: Showing other specialTip, so cant show AchievementShareUI.");
            }
        }

        /// <summary>
        /// 1. 不需要网络提示的：9B, 5A, 4A, 和HOME页面上的按钮都不需要网络连接提示。
        /// </summary>
        /// <param name="isInGame"></param>
        public void ShowPurchaseLifeBySeeAdDialog(bool isInGame)
        {
            // The three purchase-life dialogs and the life-full dialog all follow the same steps:
            // create once from the Purchase prefab folder, pass isInGame to the component, then
            // append it to DialogUIManager's queue.
            if (m_BuyLifeSeeAdUI == null)
            {
                GameObject prefab = Resources.Load("Prefabs/Purchase/PurchaseLifeWithNoCoins") as GameObject;
                if (prefab != null)
                {
                    GameObject prefabInstance = Instantiate(prefab);
                    prefabInstance.transform.SetParent(this.transform);
                    m_BuyLifeSeeAdUI = prefabInstance.GetComponent<BuyLifeWithSeeAdUI>();
                    prefab.name = "PurchaseLifeBySeeAdUI";
                }
            }
            // 设置UI状态
            m_BuyLifeSeeAdUI.SetStatus(isInGame);

            // Append is the show type used by every DialogUIManager call in this class except the
            // two purchase-result tips, which use Insert.
            DialogUIManager.Instance.ShowDialogUI(m_BuyLifeSeeAdUI, DialogUIManager.ShowType.Append);
        }

        /// <summary>
        /// Same flow as ShowPurchaseLifeBySeeAdDialog, but the component is configured through
        /// SetIsInGame instead of SetStatus.
        /// </summary>
        public void ShowPurchaseLifeByUseCoinsDialog(bool isInGame)
        {
            if(m_BuyLifeUseCoinsUI == null)
            {
                GameObject prefab = Resources.Load("Prefabs/Purchase/PurchaseLifeWithCoins") as GameObject;
                if (prefab != null)
                {
                    GameObject prefabInstance = Instantiate(prefab);
                    prefabInstance.transform.SetParent(this.transform);
                    m_BuyLifeUseCoinsUI = prefabInstance.GetComponent<BuyLifeWithCoins>();
                    prefab.name = "PurchaseLifeByCoinsUI";
                }
            }
            // 设置UI状态
            m_BuyLifeUseCoinsUI.SetIsInGame(isInGame);

            DialogUIManager.Instance.ShowDialogUI(m_BuyLifeUseCoinsUI, DialogUIManager.ShowType.Append);
        }

        /// <summary>
        /// 显示NoCoins和VideoPlay界面
        /// </summary>
        /// <param name="isInGame"></param>
        public void ShowPurchaseLifeNoAdAndCoinsDialog(bool isInGame)
        {
            // Builds the dialog from the NoCoinsVideo prefab, which is then shown in place of the
            // coin and ad purchase options.
            if (m_BuyLifeNothingUI == null)
            {
                GameObject prefab = Resources.Load("Prefabs/Purchase/NoCoinsVideo") as GameObject;
                if (prefab != null)
                {
                    GameObject prefabInstance = Instantiate(prefab);
                    prefabInstance.transform.SetParent(this.transform);
                    m_BuyLifeNothingUI = prefabInstance.GetComponent<BuyWithOutCoinsAd>();
                    prefab.name = "PurchaseLifeNoCoinsAndAdUI";
                }
            }
            // 设置UI状态
            m_BuyLifeNothingUI.SetStatus(isInGame);

            DialogUIManager.Instance.ShowDialogUI(m_BuyLifeNothingUI, DialogUIManager.ShowType.Append);
        }

        /// <summary>
        /// 购买Life状态全
        /// </summary>
        /// <param name="isInGame"></param>
        /// <param name="id"></param>
        public void ShowPurchaseLifeFullDialog(bool isInGame, bool isUseCoins, int id = -2)
        {
            if (m_BuyLifeAdFullUI == null)
            {
                GameObject prefab = Resources.Load("Prefabs/Purchase/PurchaseLifeSuccessd") as GameObject;
                if (prefab != null) {
                    GameObject prefabInstance = Instantiate(prefab);
                    prefabInstance.transform.SetParent(this.transform);     //父节点设置为commonUI
                    m_BuyLifeAdFullUI = prefabInstance.GetComponent<LifeFullAfteSeeAdUI>();
                    prefab.name = "LifeFullAfteSeeAdUI";
                }
            }
            // Status is set before ParentGroup, and id uses the -2 sentinel, so a call without id
            // keeps whatever group an earlier call assigned.
            m_BuyLifeAdFullUI.SetUIStatus(isInGame, isUseCoins);
            if (id != -2)
            {
                m_BuyLifeAdFullUI.ParentGroup = id;
            }

            DialogUIManager.Instance.ShowDialogUI(m_BuyLifeAdFullUI, DialogUIManager.ShowType.Append);
        }
        /// <summary>
        /// 赠送LockedProp时候调用
        /// </summary>
        public void ShowGiveLockedPropsTip(PropsInfo propsInfo, BoolDelegate onFinished)
        {
            // Uses the same BuyPropsTipCanvas instance as ShowBuyPropsTip, but goes through
            // ShowGiveProps, and it neither resets the purchase-click flag nor changes
            // ParentGroup.
            if (m_BuyPropsTipUI == null)
            {
                GameObject prefab = Resources.Load("Prefabs/BuyPropsTipCanvas") as GameObject;
                if (prefab != null) {
                    GameObject prefabInstance = Instantiate(prefab);
                    // Assigning transform.parent keeps the world position, just like SetParent
                    // with one argument in the other methods.
                    prefabInstance.transform.parent = this.transform;
                    m_BuyPropsTipUI = prefabInstance.GetComponent<BuyPropsTipUI>();
                    prefabInstance.name = "BuyPropsTipUI";
                }
            }

            m_BuyPropsTipUI.ShowGiveProps(propsInfo, onFinished);
        }

        /// <summary>
        /// 级别冲刺时，没有打开，点击弹出次提示
        /// </summary>
        /// <param name="OnClose"></param>
        public void ShowLevelRushClickTip(VoidDelegate OnClose) {

            // The close callback is registered on the cached dialog on every call before it is
            // queued, so each call adds the callback passed to that particular call.
            if (m_LevelRushClickTipUI == null)
            {
                GameObject prefab = Resources.Load("Prefabs/GiftBox/LevelRushClick") as GameObject;
                if (prefab != null)
                {
                    GameObject prefabInstance = Instantiate(prefab);
                    prefabInstance.transform.parent = this.transform;
                    m_LevelRushClickTipUI = prefabInstance.GetComponent<LevelRushNotOpenDialog>();
                    prefabInstance.name = "LevelRushClickTipUI";
                }
            }

            m_LevelRushClickTipUI.AddCloseDel(OnClose);     
            DialogUIManager.Instance.ShowDialogUI(m_LevelRushClickTipUI, DialogUIManager.ShowType.Append);
        }

        /// <summary>
        /// Loads the same LevelRushRejoinUI prefab that ShowLevelRushRejoinTip uses, but into its
        /// own field, and configures it with the flag true where the rejoin tip passes false.
        /// </summary>
        public void ShowSantaLevelRushClickTip(VoidDelegate OnClose) {

            if (m_SantaLevelRushClickTipUI == null)
            {
                GameObject prefab = Resources.Load("Prefabs/GiftBox/LevelRushRejoinUI") as GameObject;
                if (prefab != null)
                {
                    GameObject prefabInstance = Instantiate(prefab);
                    prefabInstance.transform.parent = this.transform;
                    m_SantaLevelRushClickTipUI = prefabInstance.GetComponent<LevelRushRejoinDialogUI>();
                    prefabInstance.name = "SantaLevelRushClickTipUI";
                }
            }

            m_SantaLevelRushClickTipUI.AddDialogAttribute(OnClose, true);     
            DialogUIManager.Instance.ShowDialogUI(m_SantaLevelRushClickTipUI, DialogUIManager.ShowType.Append);
        }


        /// <summary>
        /// 促进购买产品
        /// </summary>
        public void ShowPromotionTip(VoidDelegate UIClosed, PromotionTip.PromotionEntranceType type, int parentGroup = -1)
        {

            // Lazily builds the promotion tip from PromotionByCountTips; unlike the -2 methods,
            // parentGroup defaults to -1 and is always passed through to Show unchanged.
            if (m_PromotionTopUI == null)
            {
                GameObject prefab = Resources.Load("Prefabs/PromotionByCountTips") as GameObject;
                if (prefab != null)
                {
                    GameObject prefabInstance = Instantiate(prefab);
                    prefabInstance.transform.SetParent(this.transform);     //父节点设置为commonUI
                    m_PromotionTopUI = prefabInstance.GetComponent<PromotionTip>();
                    prefabInstance.name = "PromotionTipUI";
                }
            }
            

            // The PromotionTip displays itself; DismissPromotion is the matching way to hide it
            // from outside.
            m_PromotionTopUI.Show(UIClosed, type, parentGroup);
        }

        /// <summary>
        /// 登录获取50金币
        /// </summary>
        public void ShowCoinsToLogin(VoidDelegate UIClosed)
        {
            // Instantiates the CoinsToLogin prefab and, once, parents it under this object with
            // its scale reset to one before caching it.
            if(m_coinsToLogin == null)
            {
                GameObject prefab = Resources.Load("Prefabs/UI/CoinsToLogin") as GameObject;
                if (prefab != null)
                {
                    GameObject prefabInstance = Instantiate(prefab);
                    m_coinsToLogin = prefabInstance.GetComponent<CoinsToLogin>();
                    m_coinsToLogin.transform.SetParent(this.transform);
                    // SetParent keeps the world transform, which can leave a non-unit local scale
                    // under this parent, so the scale is reset to one afterwards.
                    m_coinsToLogin.transform.localScale = Vector3.one;
                    m_coinsToLogin.name = "CoinsToLogin";
                }
            }

            // The closed callback is registered before the dialog is queued, so it is already
            // attached when DialogUIManager displays it.
            m_coinsToLogin.registerClosedDel(UIClosed);
            DialogUIManager.Instance.ShowDialogUI(m_coinsToLogin, DialogUIManager.ShowType.Append);
        }

        /// <summary>
        /// 正在连接时候显示
        /// </summary>
        /// <param name="UIClosed"></param>
        public void ShowConnecting(VoidDelegate UIClosed)
        {
            // Instantiates the server_connecting prefab once; each later call only reactivates
            // that same object, and UIClosed is not referenced anywhere in the method.
            if(m_connectingUI == null)
            {
                GameObject prefab = Resources.Load("Prefabs/Facebook/server_connecting") as GameObject;
                if (prefab != null)
                {
                    m_connectingUI = Instantiate(prefab);
                    m_connectingUI.transform.SetParent(this.transform);
                    m_connectingUI.transform.localScale = Vector3.one;
                    m_connectingUI.name = "serverConnecting";
                }
            }
            m_connectingUI.gameObject.SetActive(true);
        }
        
        /// <summary>
        /// 网络连接失败提示
        /// </summary>
        /// <param name="UIClosed"></param>
        public void ShowNoConnectionTip(VoidDelegate UIClosed = null, int parentId = -2)
        {
            // Hands the work entirely to CommonUtil.ShowNetworkFailTip, so neither the callback
            // nor parentId has any effect here.
            CommonUtil.ShowNetworkFailTip();
        }



        public void ShowLevelRushTip(VoidDelegate close)
        {
            // Creates the LevelRushTipUI prefab once, then on every call registers the close
            // callback and appends the dialog to the DialogUIManager queue.
            if (m_LevelRushTipUI == null) {
                GameObject prefab = Resources.Load("Prefabs/GiftBox/LevelRushTipUI") as GameObject;
                if (prefab != null) {
                    GameObject prefabInstance = Instantiate(prefab);
                    prefabInstance.transform.SetParent(this.transform);     //父节点设置为commonUI
                    m_LevelRushTipUI = prefabInstance.GetComponent<LevelRushDialog>();
                    prefabInstance.name = "LevelRushTip";
                }
            }

            m_LevelRushTipUI.AddCloseDel(close);
            DialogUIManager.Instance.ShowDialogUI(m_LevelRushTipUI, DialogUIManager.ShowType.Append);
        }

        /// <summary>
        /// 购买产品成功
        /// </summary>
        public void ShowPurchaseProductSuccessedTip(VoidDelegate onClaim, Product product)
        {
            // Caches the success tip, gives it the claim callback and purchased product, then
            // shows it with Insert instead of the Append used by most dialogs here.
            if (m_PurchaseSuccessTipUI == null) {
                GameObject prefab = Resources.Load("Prefabs/PurchaseSuccessTip") as GameObject;
                if (prefab != null) {
                    GameObject prefabInstance = Instantiate(prefab);
                    prefabInstance.transform.SetParent(this.transform);     //父节点设置为commonUI
                    m_PurchaseSuccessTipUI = prefabInstance.GetComponent<PurchassSuccessTip>();
                    prefabInstance.name = "PurchaseSuccessTip";
                }
            }

            m_PurchaseSuccessTipUI.SetUIStatus(onClaim, product);
            DialogUIManager.Instance.ShowDialogUI(m_PurchaseSuccessTipUI, DialogUIManager.ShowType.Insert);
        }

        /// <summary>
        /// 产品购买失败
        /// </summary>
        public void ShowPurchaseProductFailedTip(VoidDelegate onFailed)
        {
            // Mirrors the success tip: one cached failure dialog, reconfigured with the latest
            // onFailed callback and shown with Insert.
            if (m_PurchaseFailedTipUI == null) {
                GameObject prefab = Resources.Load("Prefabs/PurchaseFailureTip") as GameObject;
                if (prefab != null) {
                    GameObject prefabInstance = Instantiate(prefab);
                    prefabInstance.transform.parent = this.transform;     //父节点设置为commonUI
                    m_PurchaseFailedTipUI = prefabInstance.GetComponent<PurchassFailureTip>();
                    prefabInstance.name = "PurchaseFailureTip";
                }
            }

            m_PurchaseFailedTipUI.SetUIStatus(onFailed);
            DialogUIManager.Instance.ShowDialogUI(m_PurchaseFailedTipUI, DialogUIManager.ShowType.Insert);
        }

        /// <summary>
        /// 增加保持和获取游戏增加，Bear等礼物显示
        /// </summary>
        /// <remarks>20170620</remarks>
        public void ShowGiftReward(LevelInfo mLevelInfo, int level, GiftBoxControl.BoxType type)
        {
            // Instantiates the GiftReward prefab when m_GiftRewardUI is null, but the new
            // component is never stored in that field.
            if (m_GiftRewardUI == null) {
                GameObject prefab = Resources.Load("Prefabs/GiftBox/GiftReward") as GameObject;
                // When the caller passes no LevelInfo, it is looked up from LevelConfig using the
                // level number.
                if (mLevelInfo == null)
                {
                    mLevelInfo = LevelConfig.Instance.GetLevelInfo(level);
                }
                if (prefab != null) {
                    GameObject prefabInstance = Instantiate(prefab);
                    prefabInstance.transform.parent = this.transform;
                    // Resets the local scale, position and rotation so the reward sits exactly at
                    // this object's origin whatever transform the prefab carries, then activates
                    // it before calling ShowGiftReward.
                    prefabInstance.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    prefabInstance.gameObject.transform.localPosition = new Vector3(0, 0, 0);
                    prefabInstance.gameObject.transform.localEulerAngles = Vector3.zero;
                    prefabInstance.SetActive(true);

                    prefabInstance.GetComponent<GiftRewardControl>().ShowGiftReward(mLevelInfo, type);
                }
            }
        }

        /// <summary>
        /// 级别冲刺重新加入的GUI
        /// </summary>
        /// <remarks>20170621</remarks>
        public void ShowLevelRushRejoinTip(VoidDelegate onRejoin)
        {
            // Uses its own instance of the LevelRushRejoinUI prefab; AddDialogAttribute receives
            // false here, in contrast to true in ShowSantaLevelRushClickTip.
            if (m_LevelRushRejoinTipUI == null)
            {
                GameObject prefab = Resources.Load("Prefabs/GiftBox/LevelRushRejoinUI") as GameObject;
                if(prefab != null)
                {
                    GameObject prefabInstance = Instantiate(prefab);
                    prefabInstance.transform.SetParent(this.transform);
                    m_LevelRushRejoinTipUI = prefabInstance.GetComponent<LevelRushRejoinDialogUI>();
                    prefabInstance.name = "LevelRushRejoinTip";
                }
            }

            m_LevelRushRejoinTipUI.AddDialogAttribute(onRejoin, false);
            DialogUIManager.Instance.ShowDialogUI(m_LevelRushRejoinTipUI, DialogUIManager.ShowType.Append);

        }

        /// <summary>
        /// Builds the YouMadeIt prefab once; the CompletedAllLevelGiftUI shows itself through its
        /// Show method, with no DialogUIManager call.
        /// </summary>
        public void ShowCompletedAllLevelDialogUI(VoidDelegate onClose)
        {
            if (m_CompletedAllLevelUI == null)
            {
                GameObject prefab = Resources.Load("Prefabs/GiftBox/YouMadeIt") as GameObject;
                if (prefab != null) {
                    GameObject prefabInstance = Instantiate(prefab);
                    prefabInstance.transform.SetParent(this.transform);
                    m_CompletedAllLevelUI = prefabInstance.GetComponent<CompletedAllLevelGiftUI>();
                    prefabInstance.name = "CompletedAllLevelUI";
                }
            }

            m_CompletedAllLevelUI.Show(onClose);
        }

        /// <summary>
        /// Returns the lazily created dialog without showing it, leaving the caller to configure
        /// and display it; the result is null if the prefab cannot be loaded.
        /// </summary>
        public JewelBoxOpenedDialogUI GetJewelBoxOpenedDialog()
        {
            if (mJewelBoxOpenedDialogUI == null)
            {
                GameObject prefab = Resources.Load("Prefabs/Rate/LevelTeachCompletedGiveCoins") as GameObject;
                if (prefab != null)
                {
                    GameObject prefabInstance = Instantiate(prefab);
                    prefabInstance.transform.SetParent(this.transform);
                    mJewelBoxOpenedDialogUI = prefabInstance.GetComponent<JewelBoxOpenedDialogUI>();
                }
            }

            return mJewelBoxOpenedDialogUI;
        }

        /// <summary>
        /// Like GetJewelBoxOpenedDialog, this only creates and returns the dialog and leaves
        /// showing it to the caller.
        /// </summary>
        public HaveFunDialogUI GetRateDialog()
        {
            if(mRateDialogUI == null)
            {
                GameObject prefab = Resources.Load("Prefabs/Rate/HavingFunRateCanvas") as GameObject;
                if(prefab != null)
                {
                    // The name is set on the loaded prefab before it is instantiated, so the clone
                    // appears as "RateUI(Clone)".
                    prefab.name = "RateUI";
                    GameObject prefabInstance = Instantiate(prefab);
                    // Passing true keeps the world position, which gives the same result as the
                    // one-argument SetParent used elsewhere.
                    prefabInstance.transform.SetParent(this.transform, true);
                    mRateDialogUI = prefabInstance.GetComponent<HaveFunDialogUI>();
                }
            }
            return mRateDialogUI;
        }

        /// <summary>
        /// FruitMix 显示连胜主UI
        /// </summary>
        public void ShowWinStreakMainUI(int parentId = -2)
        {
            // Unlike the dialogs parented to this object, the WinStreak, FailWatchVideo and NoAds
            // dialogs are placed under commonCanvas, so that canvas has to exist first.
            if (mWinStreakMainUI == null)
            {
                GameObject prefab = Resources.Load("Prefabs/UI/WinStreak_MainUI") as GameObject;
                if (prefab != null)
                {
                    GameObject prefabInstance = Instantiate(prefab);
                    prefabInstance.transform.SetParent(commonCanvas.transform);
                    // Zero offsets put the RectTransform's edges exactly on its anchors, so a
                    // prefab with stretched anchors fills the whole canvas.
                    prefabInstance.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
                    prefabInstance.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                    prefabInstance.transform.localPosition = new Vector3(0, 0, 0);
                    prefabInstance.transform.localEulerAngles = Vector3.zero;
                    prefabInstance.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    prefabInstance.name = "WinStreakMainUI";
                    mWinStreakMainUI = prefabInstance.GetComponent<WinStreakPropsListUI>();
                }
            }

            // parentId follows the same -2 "leave unchanged" convention before the main WinStreak
            // UI is queued.
            if(parentId != -2)
            {
                mWinStreakMainUI.ParentGroup = parentId;
            }

            DialogUIManager.Instance.ShowDialogUI(mWinStreakMainUI, DialogUIManager.ShowType.Append);
        }

        /// <summary>
        /// Same canvas setup as ShowWinStreakMainUI; on every call it registers the rejoin callback
        /// before queueing the dialog.
        /// </summary>
        public void ShowWinStreakRejoinUI(BoolDelegate onRejoined)
        {
            if(mWinStreakRejoinUI == null)
            {
                GameObject prefab = Resources.Load("Prefabs/UI/WinStreak_RejoinUI") as GameObject;
                if(prefab != null)
                {
                    GameObject prefabInstance = Instantiate(prefab);
                    prefabInstance.transform.SetParent(commonCanvas.transform);
                    prefabInstance.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
                    prefabInstance.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                    prefabInstance.transform.localPosition = new Vector3(0, 0, 0);
                    prefabInstance.transform.localEulerAngles = Vector3.zero;
                    prefabInstance.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    prefabInstance.name = "WinStreakRejoinUI";
                    mWinStreakRejoinUI = prefabInstance.GetComponent<WinStreakRejoinUI>();
                }
            }
            
            mWinStreakRejoinUI.RegisterOnRejoin(onRejoined);
            DialogUIManager.Instance.ShowDialogUI(mWinStreakRejoinUI, DialogUIManager.ShowType.Append);
        }
       
        /// <summary>
        /// 退出游戏时，出现的提示
        /// </summary>
        /// <remarks> 20170902 </remarks>
        public void ShowExitConfirmTip()
        {
            // Logs an error when the QuitGameTipCanvas prefab is missing; otherwise it builds the
            // dialog once and then resets and queues it on every call.
            if(m_QuitGameTipUI == null)
            {
                GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/QuitGameTipCanvas");
                if(prefab != null)
                {
                    GameObject prefabInstance = Instantiate(prefab);
                    prefabInstance.transform.SetParent(this.transform);
                    prefabInstance.name = "ExitConfirmTipUI";

                    m_QuitGameTipUI = prefabInstance.GetComponent<QuitGameTipUI>();
                    // The CanvasCameraHelper component is added only when the dialog is first
                    // created, so reusing the dialog never adds a second copy.
                    m_QuitGameTipUI.gameObject.AddComponent<CanvasCameraHelper>();
                }
                else
                {
                    Debug.LogError("CommonTipUI: I can not find ExitConfirm(Prefabs/UI/QuitGameTipCanvas)!");
                }

               
            }

             // Both flags are reset to false on every call before the cached dialog is queued
             // again.
             m_QuitGameTipUI.SetUIStatus(false, false);
             DialogUIManager.Instance.ShowDialogUI(m_QuitGameTipUI, DialogUIManager.ShowType.Append);
        }

        /// <summary>
        /// 当无网或者看视频失败时，出现的提示UI
        /// </summary>
        public void ShowFailWatchVideoTip(VoidDelegate callBack)
        {
            // Builds the FailWatchVideo dialog under commonCanvas, stretched to its anchors with
            // unit scale and zero local position, logging an error instead when the prefab is
            // missing.
            if (mFailWatchVideoUI == null)
            {
                GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/FailWatchVideoUI");
                if (prefab != null)
                {
                    GameObject prefabInstance = Instantiate(prefab);
                    prefabInstance.transform.SetParent(commonCanvas.transform);
                    prefabInstance.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
                    prefabInstance.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                    prefabInstance.GetComponent<RectTransform>().localScale = Vector3.one;
                    prefabInstance.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
                    prefabInstance.name = "FailWatchVideoUI";

                    mFailWatchVideoUI = prefabInstance.GetComponent<FailWatchVideoUI>();
                }
                else
                {
                    Debug.LogError("CommonTipUI: I can not find failWatchVideo(Prefabs/UI/FailWatchVideoUI)!");
                }

               
            }

            // Each call replaces the callback with the one passed in, then queues the dialog.
            mFailWatchVideoUI.SetUIStatus(callBack);
            DialogUIManager.Instance.ShowDialogUI(mFailWatchVideoUI, DialogUIManager.ShowType.Append);
        }

        /// <summary>
        /// 购买双倍奖励之后出现，3秒后消失
        /// </summary>
        public void ShowNoAdsAfterPurchaseTip()
        {
            // Built the same way as FailWatchVideoUI, but it is queued without any configuration,
            // so whatever the prefab's component does on display is all that runs.
            if (mNoAdsAfterPurchaseUI == null)
            {
                GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/NoAdsAfterPurchaseUI");
                if (prefab != null)
                {
                    GameObject prefabInstance = Instantiate(prefab);
                    prefabInstance.transform.SetParent(commonCanvas.transform);
                    prefabInstance.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
                    prefabInstance.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                    prefabInstance.GetComponent<RectTransform>().localScale = Vector3.one;
                    prefabInstance.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
                    prefabInstance.name = "NoAdsAfterPurchaseUI";

                    mNoAdsAfterPurchaseUI = prefabInstance.GetComponent<NoAdsAfterPurchaseUI>();
                }
                else
                {
                    Debug.LogError("CommonTipUI: I can not find noAdsAfterPurchase(Prefabs/UI/NoAdsAfterPurchaseUI)!");
                }
            }

            DialogUIManager.Instance.ShowDialogUI(mNoAdsAfterPurchaseUI, DialogUIManager.ShowType.Append);
        }

        #endregion
    }
}
