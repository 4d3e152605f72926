/*
 * Promotion dialog for one server-chosen product, kept in static state so it outlives the dialog
 * object. RefillData pulls the product from ProductInfoCenter. canPopup gates automatic display on
 * the isPopup flag, the show interval since lastShowTime, the start and end window for promotions
 * that are not type "7", and IsProductPrepared. Show(delegate, type, group) records the entry
 * point and appends the dialog; the Show override fills the UI and logs analytics. Buying
 * dismisses the dialog without running UIClosed and then starts the IAP: a failure shows the
 * dialog again, and OnPromotionSuccess runs UIClosed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.Purchasing;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Linq;

namespace ZalvoRo
{
    public class PromotionTip : BaseTipUI
    {
        public Button CloseButton;
        public Button PlayNowButton;

        public Text title;

        public Text buttonDesc;

        public Image adsFree;

        public Image image;

        public GameObject tipCanvasAnimObject;

        public Text discount;

        private string thirdId;

        public Text oldPrice;

        /// <summary>
        /// Set to true just before the dismiss that comes before a purchase, so Dismiss skips
        /// UIClosed; ClickButtonCallBack sets it back to false.
        /// </summary>
        private bool interruptDelegate;

        private const int GET_AND_DISCOUNT = 1;
        private const int PRICE_AND_DISCOUNT = 2;
        private const int ONLY_GET = 3;

        private const long DAY_SECONDMILLS = 24 * 60 * 60 * 1000;
        /// <summary>
        /// Turns the rule's cooldown minutes into the millisecond scale that lastShowTime and
        /// GetTimeStamps use.
        /// </summary>
        private const long MINUTE_SECONDMILLS = 60 * 1000;
        /// <summary>
        /// product, instance and UIClosed are static, so every PromotionTip shares them; instance
        /// is cleared in OnDestroy.
        /// </summary>
        private static Product product;
        private static PromotionTip instance;
        private static VoidDelegate UIClosed;

        private PromotionEntranceType mType;

        public static PromInfo promInfo
        {
            get
            {
                // Reads and writes go straight to the operation manager on UserManager.Instance;
                // no copy is kept here.
                return UserManager.Instance.mOperationManager.promInfo;
            }
            set
            {
                UserManager.Instance.mOperationManager.promInfo = value;
            }
        }
        /// <summary>
        /// 促销展示记录[总共两处：1-提供购买功能，用于判定是否展示，2-提供展示时间，用于判定折扣文本是否展示]
        /// </summary>
        private static long lastShowTime
        {
            // Kept through ArchiveManager under one fixed key. A value of 0 lets
            // OutShowingInterval and IsProductCool pass at once, because the current timestamp is
            // far above any interval added to 0.
            get
            {
                return ArchiveManager.GetTimeByStamps("key_last_show_promotion");
            }
            set
            {
                ArchiveManager.SetTime("key_last_show_promotion", value);
            }
        }

        private static void OnProductChanged()
        {
            Debug.Log("因发生购买行为，商品变更， 去除展示间隔， 替换新的促销商品。");
            // Registered in Init with ProductInfoCenter. Resetting the time lets the replacement
            // product pass the interval check immediately.
            lastShowTime = 0;
            RefillData();
        }

        private void Awake()
        {
            // Lets OnPromotionSuccess tell whether a dialog object currently exists.
            instance = this;
        }

        // Use this for initialization
        void Start()
        {
            PlayNowButton.onClick.AddListener(BuyProduct);
            CloseButton.onClick.AddListener(CloseButtonClicked);
            // Assigned, replacing any earlier back handler on the base class.
            OnBackClick = OnBackPress;
            MenuControl.isMenuMaskShow = true;
        }

        /// <summary>
        /// 更新促销商品展示信息
        /// </summary>
        public void UpdateUI()
        {
            // Reads the static product, which Show(VoidDelegate, ...) tries to fill through Init
            // when it is null.
            thirdId = product.thirdId;
            title.text = product.name;
            if (StoreImage._instance != null)
            {
                image.sprite = StoreImage._instance.GetProImage(product.picUrl);
            }
            // The ads-free badge shows only when BuySign is "0" and the highest passed level is 6
            // or more.
            CommonUtil.SetActiveSafe(adsFree.gameObject, UserManager.Instance.BuySign.Equals("0") && GameInfoManager.CreateInstance().highestPassedLevel >= 6);
            SwitchShowType(product.discountDesc, product.buttonText);
        }

        private void UpdateDiscount(string persent)
        {
            float f = 0;
            // The value is a fraction, so "0.3" gives "30% off". Values within 0.01 of 1 leave the
            // text as it was. The badge's parent is shown only above 0.01, so "0", empty or
            // unparsable input hides it.
            if (float.TryParse(persent, NumberStyles.Float, CultureInfo.InvariantCulture, out f) && Math.Abs(1 - f) > 0.01)
            {
                discount.text = string.Format("{0}% off", Convert.ToInt32(Convert.ToDouble(f) * 100));
            }
            CommonUtil.SetActiveSafe(discount.transform.parent.gameObject, f > 0.01);
        }

        public static bool canPopup()
        {
            // Once UpdateShowTime has set isPopup, every later call returns false here.
            if (isPopup)
            {
                Debug.LogWarning("当前周期内已展示过，不展示");
                return false;
            }

            // Loads the current promotion product before the checks below use it.
            RefillData();
            if (promInfo == null)
            {
                return false;
            }
            if (!OutShowingInterval(promInfo))
            {
                Debug.LogWarningFormat("当前商品仍处于展示间隔之内。上次展示时间:{0}, 间隔时间:{1} ", lastShowTime, promInfo.showInterval);
                return false;
            }

            // Type "7" promotions have no start and end window check.
            if (promInfo.type != "7" && !CanPopupTime(promInfo))
            {
                return false;
            }
            if (product == null)
            {
                Debug.LogWarning("没有可展示的商品");
                return false;
            }
            if (IsProductPrepared(product, promInfo))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 当前时间是否在展示间隔之外
        /// </summary>
        /// <param name="promInfo"></param>
        /// <returns></returns>
        private static bool OutShowingInterval(PromInfo promInfo)
        {
            // showInterval is in seconds and becomes milliseconds, and an unparsable value counts
            // as 0. For example, "3600" blocks the product until more than 3,600,000 ms have
            // passed since lastShowTime.
            long shortShowInterval = 0;
            long.TryParse(promInfo.showInterval, out shortShowInterval);
            shortShowInterval *= 1000;
            return CommonUtil.GetTimeStamps() > lastShowTime + shortShowInterval;
        }
        /// <summary>
        /// 检查当前是否处于有效时间
        /// </summary>
        /// <param name="promInfo"></param>
        /// <returns></returns>
        private static bool CanPopupTime(PromInfo promInfo)
        {
            long promStartTime = 0;
            long promEndTime = 0;
            if (promInfo == null)
            {
                return false;
            }
            if (promInfo.type != "7")
            {
                // Both times must parse and IsAviliablePeriod must accept them; failing to parse
                // either one rejects the promotion.
                if (!long.TryParse(promInfo.startTime, out promStartTime) || !long.TryParse(promInfo.endTime, out promEndTime) || !Entrance.IsAviliablePeriod(promStartTime, promEndTime))
                {
                    Debug.LogWarning(string.Format("不在有效时间之内。开始时间{0}，当前时间：{1}，结束时间{2}", promStartTime, CommonUtil.GetTimeStamps(), promEndTime));
                    return false;
                }
            }
            return true;
        }

        public static void Init()
        {
            // RefillData runs on every call. The product-change callback is registered with
            // ProductInfoCenter only on the first call, guarded by the static inited flag.
            RefillData();
            if (!inited)
            {
                ProductInfoCenter._instance.CallPromotionUpdate(OnProductChanged);
            }
            inited = true;
        }
        /// <summary>
        /// 更新促销商品
        /// </summary>
        public static void RefillData()
        {
            // May store null when ProductInfoCenter has no promotion product; canPopup checks for
            // that.
            product = ProductInfoCenter._instance.GetPromotionProduct();
        }

        public override void Show()
        {
            base.Show();
            // product must be non-null here, because its thirdId and discountPrice are read for
            // tracking before the UI is filled.
            AppsFlyerControl.Instance.TrackEvent(string.Format("{0}_Sale Show", product.thirdId + "_" + product.discountPrice), string.Empty);
            UpdateUI();
            DottingUtils.GetInstance().SetPromotionShowTimes(-1);
            // Clears the flag that the loading screen's initConfigs sets to true at start-up.
            ArchiveManager.SetBoolean("key_bool_can_show_promotion", false);
            // One GA event per known entry type; any other type sends none. Local event "18" below
            // is saved for every type.
            if (mType == PromotionEntranceType.Popup)
            {
                GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_SALE, string.Format(GaAnalyticsV4.ACTION_SHOW_SALENAME,product.thirdId), GaAnalyticsV4.LABEL_SALE_PRPUP);
            }
            else if (mType == PromotionEntranceType.Icon)
            {
                GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_SALE, string.Format(GaAnalyticsV4.ACTION_SHOW_SALENAME,product.thirdId), GaAnalyticsV4.LABEL_SALE_ICON); ;
            }
            else if (mType == PromotionEntranceType.NoAdsAfterPurchase)
            {
                GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_SALE, string.Format(GaAnalyticsV4.ACTION_SHOW_SALENAME,product.thirdId), GaAnalyticsV4.LABEL_SALE_NEW); ;
            }
            EventItemUtil.GetInstance().SaveEventItemToLocal("18", GetDottingEventSource(mType));
        }

        public void Show(VoidDelegate UIClosedDel, PromotionEntranceType type, int parentGroup)
        {
            // Sets mType and UIClosed before handing the dialog to DialogUIManager. A parentGroup
            // of -1 keeps the current ParentGroup.
            mType = type;
            if (product == null)
            {
                Init();
            }
            UIClosed = UIClosedDel;
            if (parentGroup != -1)
            {
                ParentGroup = parentGroup;
            }
            DialogUIManager.Instance.ShowDialogUI(this, DialogUIManager.ShowType.Append);
        }

        private string GetDottingEventSource(PromotionEntranceType type)
        {
            if (type == PromotionEntranceType.Popup)
            {
                // Source codes for local events 18 and 19. A popup gives "101" for type "7", "102"
                // for other types and "-2" without promInfo; icon gives "103", the no-ads entry
                // "105", and anything else "-505".
                return promInfo == null ? "-2" : (promInfo.type.Equals("7") ? "101" : "102");
            }
            else if (type == PromotionEntranceType.Icon)
            {
                return "103";
            }
            else if (type == PromotionEntranceType.NoAdsAfterPurchase)
            {
                return "105";
            }
            else
            {
                return "-505";
            }
        }

        public override void Dismiss()
        {
            base.Dismiss();
            // Skipped while a purchase is running (interruptDelegate true). On a successful
            // purchase, OnPromotionSuccess runs UIClosed instead.
            if (UIClosed != null && !interruptDelegate)
            {
                UIClosed();
            }
            MenuControl.isMenuMaskShow = false;
        }
        /// <summary>
        /// 上次展示时间是否在冷却时间之外，冷却时间在服务器下发规则match rule 的 lBZSPL 字段中parse
        /// </summary>
        /// <param name="currentProduct"></param>
        /// <returns></returns>
        public static bool CanProductShow(Product currentProduct)
        {
            // Returns false when no rule matches or while IsProductCool holds; the rule is looked
            // up both here and again inside IsProductCool.
            GiftRule rule = GetPromotionRule(currentProduct);
            if (rule == null)
            {
                Debug.LogWarning("未获取到对应展示规则， 不进行展示");
                return false;
            }
            long currentTime = CommonUtil.GetTimeStamps();

            if (IsProductCool(currentProduct))
            {
                Debug.LogWarningFormat("商品处于冷却期, 上次展示时间为{0}， 冷却时间{1}分钟， 当前时间{2}", lastShowTime, int.Parse(rule.lBZSPL), currentTime);
                return false;
            }
            return true;
        }

        public static bool IsProductCool(Product currentProduct)
        {
            GiftRule rule = GetPromotionRule(currentProduct);
            if (rule == null)
            {
                Debug.LogWarning("未获取到对应展示规则， 不进行展示");
                return false;
            }
            long currentTime = CommonUtil.GetTimeStamps();
            // lBZSPL holds minutes. For example, "30" keeps the product cool until 1,800,000 ms
            // after lastShowTime. int.Parse throws on a non-numeric value.
            return currentTime < lastShowTime + int.Parse(rule.lBZSPL) * MINUTE_SECONDMILLS;
        }
        /// <summary>
        /// 检查该商品是否需要进行展示
        /// </summary>
        /// <param name="currentProduct"></param>
        /// <param name="promInfo"></param>
        /// <returns></returns>
        public static bool IsProductPrepared(Product currentProduct, PromInfo promInfo, bool checkNetwork = true)
        {
            if (currentProduct == null || promInfo == null)
            {
                Debug.LogWarning("商品信息未找到。");
                return false;
            }
            if (checkNetwork)
            {
                if (CommonUtil.NotReachableNetWork())
                {
                    Debug.LogWarning("网络连接异常，打断本次促销弹框展示。");
                    return false;
                }
            }

            // An unparsable openLevel counts as 0, so every level passes. For example, "5" needs a
            // highest passed level of at least 5.
            int openLevel = 0;
            int.TryParse(promInfo.openLevel, out openLevel);
            int CurrentLevel = GameInfoManager.CreateInstance().highestPassedLevel;
            if (CurrentLevel < openLevel)
            {
                Debug.LogWarningFormat("当前关卡{0}小于配置最低关卡第{1}关，不展示", CurrentLevel, openLevel);
                return false;

            }
            // The product picture must already be available from StoreImage, or the dialog is not
            // shown this time.
            if (StoreImage._instance == null || StoreImage._instance.GetProImage(currentProduct.picUrl) == null)
            {
                Debug.LogWarning("当前促销商品图片尚未下载完成， 本次不进行展示。");
                return false;
            }
            return true;
        }

        private static GiftRule GetPromotionRule(Product currentProduct)
        {
            // Rules come from the JSON saved with ES2 under promotion_rule. The first gift whose
            // name equals product.rule is used.
            if (!ES2.Exists("promotion_rule"))
            {
                Debug.LogWarning("无promotion_rule");
                return null;
            }
            string jsonStr = ES2.Load<string>("promotion_rule");
            List<GiftRule> rules = LitJson.JsonMapper.ToObject<CommonInfoResp>(jsonStr).gifts;
            GiftRule rule = null;
            // First throws when no gift matches or rules is null. The catch logs it and rule stays
            // null, so callers get null.
            try
            {
                rule = rules.First(ele => ele.gift.Equals(currentProduct.rule));
            }
            catch (Exception e)
            {
                Debug.LogWarning("rules.First error exception info=" + e.Message);
            }
            if (rule == null)
            {
                Debug.LogWarning("无对应rule");
                return null;
            }
            return rule;
        }


        public static Product GetProduct()
        {
            return product;
        }

        /// <summary>
        /// Set by OnPromotionSuccess when ProductInfoCenter reports that the product can no longer
        /// be shown.
        /// </summary>
        [HideInInspector]
        public static bool needHideEntrance = false;

        private void SwitchShowType(string typeStr, string buttonText)
        {
            // An empty discountDesc keeps GET_AND_DISCOUNT. A non-numeric one makes TryParse write
            // 0, which falls to the default case: a text button and no discount badge, because
            // discountPersent stays empty.
            int type = GET_AND_DISCOUNT;
            if (!string.IsNullOrEmpty(typeStr))
            {
                if (!int.TryParse(typeStr, out type))
                {
                }
            }
            string discountPersent = string.Empty;
            bool activeText = false;
            switch (type)
            {
                case GET_AND_DISCOUNT:
                    activeText = true;
                    discountPersent = product.discountPersent;

                    break;
                // Price mode shows the store price on the button plus the pre-discount price; an
                // empty percent becomes "0", which hides the badge.
                case PRICE_AND_DISCOUNT:
                    activeText = false;
                    if (string.IsNullOrEmpty(product.discountPersent))
                    {
                        discountPersent = "0";
                    }
                    else
                    {
                        discountPersent = product.discountPersent;
                    }
                    break;
                // No percent is set, so UpdateDiscount hides the discount badge.
                case ONLY_GET:
                    activeText = true;
                    break;
                default:
                    activeText = true;
                    break;
            }
            SetButtonText(activeText, buttonText);
            UpdateDiscount(discountPersent);
        }

        private void SetButtonText(bool activeText, string buttonText)
        {
            if (activeText)
            {
                CommonUtil.SetActiveSafe(oldPrice.gameObject, false);
                if (!string.IsNullOrEmpty(buttonText))
                {
                    buttonDesc.text = buttonText;
                }
                else
                {
                    buttonDesc.text = LanguageUtils.Get("Get", false);
                }
            }
            else
            {
                CommonUtil.SetActiveSafe(oldPrice.gameObject, true);
                // The localised store price is used when the store returns the product; otherwise
                // the server prices are shown with a dollar sign.
                UnityEngine.Purchasing.Product tmpProduct = FruitGoStore.fruitGoStore.GetProductLocalizedPrice(product.thirdId);
                if (tmpProduct != null)
                {
                    buttonDesc.text = tmpProduct.metadata.localizedPriceString;
                    string priceUnit = GetPriceUnit(tmpProduct.metadata.localizedPriceString, tmpProduct.metadata.localizedPrice.ToString());
                    float discountPrice = 0;
                    float.TryParse(product.discountPersent, NumberStyles.Float, CultureInfo.InvariantCulture, out discountPrice);

                    float localPrice = (float)tmpProduct.metadata.localizedPrice;
                    float finalPrice = 1 - discountPrice;
                    // Rebuilds the pre-discount price from the paid one; for example, 2.99 at a
                    // discount of 0.5 gives 5.98.
                    float oldTextPrice = localPrice / finalPrice;
                    string oldPriceValue = string.Empty;
                    // Larger prices are rounded more coarsely before F2 formatting: 129.4 becomes
                    // "129.00", 19.98 becomes "20.00", and 5.98 stays "5.98".
                    if (oldTextPrice > 100)
                    {
                        oldPriceValue = Math.Round(oldTextPrice, 0).ToString("F2").ToString(CultureInfo.InvariantCulture); ;
                    }
                    else if (oldTextPrice > 10)
                    {
                        oldPriceValue = Math.Round(oldTextPrice, 1).ToString("F2").ToString(CultureInfo.InvariantCulture); ;
                    }
                    else
                    {
                        oldPriceValue = Math.Round(oldTextPrice, 2).ToString("F2").ToString(CultureInfo.InvariantCulture); ;
                    }
                    // Removes the unit to get the numeric text, then replaces that text with the
                    // old price. So "$2.99" with unit "$" becomes "$5.98".
                    oldPriceValue = tmpProduct.metadata.localizedPriceString.Replace(tmpProduct.metadata.localizedPriceString.Replace(priceUnit, string.Empty), oldPriceValue);
                    oldPrice.text = oldPriceValue;
                }
                else
                {
                    Debug.Log("显示服务器下发的price");
                    buttonDesc.text = "$" + product.discountPrice;
                    oldPrice.text = "$" + product.price;
                }
            }
        }

        private string GetPriceUnit(string priceStr, string price)
        {
            // Removes the numeric price text, then any remaining digits, dots, commas and their
            // full-width forms. For example, "€1,99" with price "1.99" leaves "€".
            string unit = priceStr.Replace(price, string.Empty);
            unit = Regex.Replace(unit, @"\d|[\.\,\。\，]", string.Empty);
            return unit;
        }

        /// <summary>
        /// 购买按钮调用接口
        /// </summary>
        private void BuyProduct()
        {
            SoundControl.Instance.PlayButtonClick();
            // Without network the no-connection tip is shown and the button stays usable.
            // Otherwise the button is disabled until ClickButtonCallBack turns it back on.
            if (CommonUtil.NotReachableNetWork())
            {
                CommonTipUI.Instance.ShowNoConnectionTip(NoNetworkCallback, -2);
                PlayNowButton.enabled = true;
            }
            else
            {
                PlayNowButton.enabled = false;
                StartCoroutine(DelayBuyProduct());
            }
        }

        private IEnumerator DelayBuyProduct()
        {
            SoundControl.Instance.PlayButtonClick();
            yield return new WaitForSeconds(0.2f);
            BoolDelegate btnCallBack = null;
            btnCallBack += ClickButtonCallBack;
            FruitGoStore.PurchaseProductType mPurchaseSourceType = FruitGoStore.PurchaseProductType.propOutSide_promotion;
            // The purchase source follows the entry point. A popup is split into bottom for type
            // "7" and top for other types, and uses the "other" source without promInfo. Unknown
            // entry types keep propOutSide_promotion.
            if (mType == PromotionEntranceType.Popup)
            {
                mPurchaseSourceType = (promInfo == null ? FruitGoStore.PurchaseProductType.propOutSide_promotion_other : (promInfo.type.Equals("7") ? FruitGoStore.PurchaseProductType.propOutSide_promotion_bottom : FruitGoStore.PurchaseProductType.propOutSide_promotion_top));
            }
            else if (mType == PromotionEntranceType.Icon)
            {
                mPurchaseSourceType = FruitGoStore.PurchaseProductType.propOutSide_promotion_entrance;
            }
            else if (mType == PromotionEntranceType.NoAdsAfterPurchase)
            {
                mPurchaseSourceType = FruitGoStore.PurchaseProductType.NoAdsAfterPurchase_promotion;
            }
            // Set before DismissUI so Dismiss does not run UIClosed while the purchase is in
            // progress.
            interruptDelegate = true;
            DialogUIManager.Instance.DismissUI(this);
            FruitGoStore.fruitGoStore.DoIAPPurchase(product, btnCallBack, mPurchaseSourceType);
        }


        public static void OnPromotionSuccess(string productId)
        {
            // Reads promInfo.type directly, so promInfo must be set; a type "7" purchase clears
            // the last show time.
            if (promInfo.type == "7")
            {
                lastShowTime = 0;
            }
            if (!ProductInfoCenter._instance.isCanShow(product))
            {
                needHideEntrance = true;
            }
            // UIClosed runs only while a dialog object exists, since instance is cleared in
            // OnDestroy.
            if (instance != null)
            {
                if (UIClosed != null)
                {
                    UIClosed();
                }
            }
        }

        private void OnDestroy()
        {
            instance = null;
        }
        /// <summary>
        /// 更新本地展示时间，并把展示信息上传至服务器
        /// </summary>
        public static void UpdateShowTime()
        {
            // Updated together with isPopup, so canPopup rejects further popups and
            // OutShowingInterval counts from this moment.
            lastShowTime = CommonUtil.GetTimeStamps();
            isPopup = true;
            // Only type "7" showings are uploaded; the shared static listener handles the reply.
            if (promInfo.type == "7")
            {
                UserManager.Instance.mOperationManager.UploadPromptInfo(promInfo.promId, promInfo.prodId, listener);
            }
        }

        private static bool inited = false;
        /// <summary>
        /// Private and set only by UpdateShowTime; nothing in this class clears it.
        /// </summary>
        private static bool isPopup = false;

        class PromRequestListener : IBaseRequestListener
        {
            public void OnRequestError(object obj, string errorCode, string msg)
            {
                Debug.LogWarningFormat("上传促销展示失败，code: {0}, msg: {1}", errorCode, msg);
            }

            public void OnRequestSuccess(object obj)
            {
                UploadPromptInfoResp resp = obj as UploadPromptInfoResp;
                if (resp != null)
                {
                    // A reply with isNew "1" resets lastShowTime, so the interval check no longer
                    // blocks the next showing.
                    if (resp.isNew.Equals("1"))
                    {
                        lastShowTime = 0;
                    }
                    else
                    {
                        Debug.Log("isNew为false，不需要更新本地促销，继续使用旧信息。(首次促销）");
                    }
                }
                else
                {
                    Debug.LogWarning("未获取到可用信息");
                }
            }
        }
        private static IBaseRequestListener listener = new PromRequestListener();

        public void CloseButtonClicked()
        {
            // The close button shares the back path.
            OnBackPress();
        }
        /// <summary>
        /// 退出促销界面逻辑
        /// </summary>
        private void OnBackPress()
        {
            // The mask is cleared and event 19 saved at once; DelayBackPress dismisses the dialog
            // only after the hide animation's wait time.
            MenuControl.isMenuMaskShow = false;
            EventItemUtil.GetInstance().SaveEventItemToLocal("19", GetDottingEventSource(mType));
            SoundControl.Instance.PlayButtonClick();
            tipCanvasAnimObject.GetComponent<Animation>().Play("HideTipCanvasAnim");
            StartCoroutine(DelayBackPress());
        }

        private IEnumerator DelayBackPress()
        {
            yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);
            DialogUIManager.Instance.DismissUI(this);
        }

        private void NoNetworkCallback()
        {
            PlayNowButton.enabled = true;
        }

        private void ClickButtonCallBack(bool isSuccess)
        {
            // Turns the button back on and clears interruptDelegate. After a failed purchase the
            // dialog is appended again.
            PlayNowButton.enabled = true;
            interruptDelegate = false;
            if (!isSuccess)
            {
                DialogUIManager.Instance.ShowDialogUI(this, DialogUIManager.ShowType.Append);
            }
        }

        /// <summary>
        /// Entry point stored in mType; it selects the GA label, the event source code and the
        /// purchase source type.
        /// </summary>
        public enum PromotionEntranceType
        {
            /// <summary>
            /// 通过弹框进入
            /// </summary>
            Popup,
            /// <summary>
            /// 通过图标进入
            /// </summary>
            Icon,
            /// <summary>
            /// 通过商店无广告按钮进入
            /// </summary>
            NoAdsAfterPurchase
        }
    }
}
