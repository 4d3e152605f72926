/*
 * Runs Google Play in-app purchases through Unity Purchasing and reports each outcome to the game
 * server, to analytics and to the UI. Start subscribes InitUnityPurchase to the catalogue's
 * initStore event, and OnInitialized then recovers receipts left unconsumed. DoIAPPurchase builds
 * a fresh nowOrderInfo and starts a purchase. ProcessPurchase or OnPurchaseFailed later fill that
 * order in and hand it to PurchaseProductOver, which grants items, logs events and queues a
 * PaymentInfo. Queued orders in upLoadPaymentInfo go to the server through the single shared
 * OrderInfoRequestListener, and failed uploads are kept under the ES2 key "paymentInfoList" so
 * they can be sent again at the next start.
 */
using System.Collections;
using System.Text;
using System;
using System.Collections.Generic;
using ZalvoRo;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using LitJson;
using Product = ZalvoRo.Product;


public class FruitGoStore : MonoBehaviour, IStoreListener
{

    /// <summary>
    /// Mutable record of the purchase being handled. DoIAPPurchase, ProcessPurchase and
    /// PurchaseProductOver fill it in stages, and it is finally passed to the PaymentInfo
    /// constructor for upload.
    /// </summary>
    public class OrderInfo
    {
        public string orderId;
        public string googleId;
        public string payLoad;
        public string productId;
        public PurchaseProductType purchaseType;
        public bool isPay;
        public long startTime;
        public long endTime;

        //New
        public string GooglePlayDesc;
        public string GPProductId;
        public long googleEndTime;
        public string purchaseToken;
        public string purchaseState;
        public string packageName;
        //IAP原因
        public string cantPayReason;
        public string failReason;
        public string errorReason;
        //Only Google End
        public string isConfirm = "0";

        /// <summary>
        /// Starts with Fail_DontKown as the purchase type, which stays in place unless
        /// DoIAPPurchase assigns a real source.
        /// </summary>
        public OrderInfo()
        {
            purchaseType = PurchaseProductType.Fail_DontKown;
        }

        /// <summary>
        /// Rebuilds an order from a PaymentInfo. payStartTime and payLastTime must be numeric
        /// strings or long.Parse throws, and isPay is true only when payResult is exactly "1".
        /// endTime is zeroed and the three reason fields are cleared.
        /// </summary>
        public OrderInfo(PaymentInfo payInfo)
        {
            orderId = payInfo.orderId;
            googleId = payInfo.payAccount;
            payLoad = payInfo.payLoad;
            productId = payInfo.prodId;
            purchaseType = PurchaseProductType.Fail_DontKown;
            isPay = payInfo.payResult.Equals("1");
            isConfirm = payInfo.isConfirm;
            startTime = long.Parse(payInfo.payStartTime);
            endTime = 0;

            GooglePlayDesc = payInfo.googleBackCode;
            GPProductId = payInfo.thirdId;
            googleEndTime = long.Parse(payInfo.payLastTime);
            purchaseToken = payInfo.purchaseToken;
            purchaseState = payInfo.purchaseState;
            packageName = payInfo.packageName;
            cantPayReason = null;
            failReason = null;
            errorReason = null;
        }

    }

    /// <summary>
    /// JsonUtility reads this from the Payload of the unified receipt. Its json field holds the
    /// Google order text, which ProcessPurchase parses next.
    /// </summary>
    public class GooglePurchaseReceipt
    {
        public string json;
        public string signature;
    }

    /// <summary>
    /// Field names match the keys JsonUtility reads from the Google order JSON. ProcessPurchase
    /// compares developerPayload with nowOrderInfo.payLoad.
    /// </summary>
    public class GooglePurchaseOrder
    {
        public string orderId;
        public string packageName;
        public string productId;
        public long purchaseTime;
        public int purchaseState;
        public string developerPayload;
        public string purchaseToken;
    }

    /// <summary>
    /// Set in Awake, so the last instance to wake is the one referenced here.
    /// OrderInfoRequestListener reaches the upload queue through this field.
    /// </summary>
    public static FruitGoStore fruitGoStore;

    private IStoreController m_StoreController;// The Unity Purchasing system.
    private IExtensionProvider m_ExtensionProvider;// The store-specific Purchasing subsystems.

    private AppStoreUI m_AppStore;

    //Store const google product list.
    private HashSet<UnityEngine.Purchasing.Product> googleList = null;
    /// <summary>
    /// Blocks DoIAPPurchase from starting a second purchase. It is cleared in ProcessPurchase, in
    /// OnPurchaseFailed and in the no-network branch of DoIAPPurchase.
    /// </summary>
    private bool m_PurchaseInProgress;

    /// <summary>
    /// A single listener serves every upload. SetOrderInfo overwrites its payInfo before each
    /// request, so its callbacks act on whichever order was set last.
    /// </summary>
    private OrderInfoRequestListener orderInfoReq = new OrderInfoRequestListener();
    /// <summary>
    /// Queue of orders waiting for the server. OnRequestSuccess removes the entry at index 0 and
    /// then sends the next head.
    /// </summary>
    private List<PaymentInfo> upLoadPaymentInfo = new List<PaymentInfo>();

    //Default use google play
    private bool m_IsGooglePlayStoreSelected = true;
    /// <summary>
    /// True after OnInitialized and false after OnInitializeFailed; before either runs it keeps the
    /// default false. It reflects store initialisation, not live connectivity.
    /// </summary>
    private bool m_InternetAvalable;

    /// <summary>
    /// The order that ProcessPurchase and PurchaseProductOver work on. DoIAPPurchase replaces it
    /// with a new object for each attempt.
    /// </summary>
    private OrderInfo nowOrderInfo = new OrderInfo();

    /// <summary>
    /// Completion callback from the caller. It is invoked with the success flag at the end of
    /// PurchaseProductOver and then cleared.
    /// </summary>
    private event BoolDelegate btnCallBack;
    public VoidDelegate updateShopEntrance;

    /// <summary>
    /// Created in InitUnityPurchase. Both ProcessPurchase and CheckOrderInformation call it, so
    /// they rely on that setup having run.
    /// </summary>
    private CrossPlatformValidator validator;

    // URL that the shop and sale event data is sent to
    private string DotEventUrl = CommonDefine.COMMON_HOST + "userEeventInfo.do";

    /// <summary>
    /// Keeps this object alive across scene loads so purchase callbacks and uploads continue after
    /// scene changes.
    /// </summary>
    private void Awake()
    {
        fruitGoStore = this;
        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    void Start()
    {
        // Purchasing is not initialised here. It waits until the product catalogue raises
        // initStore with its product list.
        ProductInfoCenter._instance.initStore += InitUnityPurchase;

        // Resends orders whose uploads failed in earlier sessions. This does not need the store to
        // be initialised.
        CheckOrderInfoUpload();
    }

    /// <summary>
    /// Registers each catalogue product as a Consumable, using its thirdId both as the product id
    /// and as the Google Play id. The validator is created before Initialize so that it is ready
    /// when callbacks arrive.
    /// </summary>
    private void InitUnityPurchase(List<Product> resp)
    {
        Debug.Log("Start initialize FruitGo Store.");
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(UnityEngine.Purchasing.StandardPurchasingModule.Instance());

        foreach (Product item in resp)
        {
            IDs ids = new IDs
            {
                {item.thirdId, GooglePlay.Name }
            };

            builder.AddProduct(item.thirdId, ProductType.Consumable, ids);
        }

        string bundleIdentifier = Application.identifier;

        // Built from the GooglePlayTangle data and the app identifier. No Apple root certificate
        // is passed.
        validator = new CrossPlatformValidator(GooglePlayTangle.Data(), null, bundleIdentifier);
        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration
        // and this class's instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Starts one purchase for a catalogue product and reports the result through btnCallBack. A
    /// call made while a purchase is in progress only logs. The purchase source comes from the shop
    /// UI when one exists; otherwise the purchaseType argument is used and the product's showType
    /// picks the tracking event. The result arrives later through the store callbacks, or at once
    /// if the purchase cannot start.
    /// </summary>
    public void DoIAPPurchase(Product item, BoolDelegate btnCallBack, PurchaseProductType purchaseType = PurchaseProductType.Fail_DontKown)
    {
        if (m_PurchaseInProgress == false)
        {
            m_PurchaseInProgress = true;
            // A new order for each attempt, so reasons and ids left from the previous purchase do
            // not carry over.
            nowOrderInfo = new OrderInfo();
            this.btnCallBack = btnCallBack;
            Debug.Log("Initiate payment:" + item.thirdId);

            nowOrderInfo.googleId = null;
            nowOrderInfo.productId = item.id;
            nowOrderInfo.GPProductId = item.thirdId;
            nowOrderInfo.startTime = CommonUtil.GetTimeStamps();
            //不是商城购买时进入下面的条件
            if (m_AppStore == null)
            {
                // The shop UI instance is cached in the field. A null result here means the rest
                // of this method treats the purchase as one from outside the shop.
                m_AppStore = AppStoreUI._instance;
            }
            if (m_AppStore == null)
            {
                nowOrderInfo.purchaseType = purchaseType;
                // showType must parse as an integer or int.Parse throws. A value of 2 sends the
                // "Sale Click" event and 3 sends "Add5moves Click"; any other value sends no
                // event.
                if (int.Parse(item.showType) == 2)
                {
                    AppsFlyerControl.Instance.TrackEvent(string.Format("{0}_Sale Click", item.thirdId + "_" + item.discountPrice), string.Empty);
                }
                else if (int.Parse(item.showType) == 3)// OutOfMoves Shop Purchase
                {
                    AppsFlyerControl.Instance.TrackEvent(string.Format("{0}_Add5moves Click", item.thirdId + "_" + item.discountPrice), string.Empty);
                }
            }
            else
            {
                m_AppStore.SetBuyBegin();
                nowOrderInfo.purchaseType = m_AppStore.GetPurchaseType();

                if (nowOrderInfo.purchaseType == PurchaseProductType.MapIcon)//商城
                {
                    AppsFlyerControl.Instance.TrackEvent(string.Format("{0}_MapShop Click", item.thirdId + "_" + item.discountPrice), string.Empty);
                }
                else
                {
                    AppsFlyerControl.Instance.TrackEvent(string.Format("{0}_Shop Click", item.thirdId + "_" + item.discountPrice), string.Empty);
                }
            }
            // Without shop UI the analytics use the sale category and the promotion show count;
            // with shop UI they use the fruit shop category and the store show count. The shop
            // path also sends a second event labelled by purchase source.
            string gaCategory = m_AppStore == null ? GaAnalyticsV4.CATEGORY_SALE : GaAnalyticsV4.CATEGORY_FRUITSHOP;
            string gaAction = m_AppStore == null ? string.Format(GaAnalyticsV4.ACTION_CLICK_SALENAME, item.thirdId) : GaAnalyticsV4.ACTION_CLICK_FRUISHOP;
            string gaValue = (m_AppStore == null ? DottingUtils.GetInstance().PromationShowTimesN : DottingUtils.GetInstance().StoreShowTimesN).ToString();

            GaAnalyticsV4.SendGAData(gaCategory, gaAction, gaValue);
            if (m_AppStore != null)
            {
                GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_FRUITSHOP, string.Format(GaAnalyticsV4.ACTION_CLICK_FRUISHOP_SOURCE, item.thirdId), DottingUtils.GetGAActionType(nowOrderInfo.purchaseType));
            }

            // Stores a local event of kind "4" for this click. PurchaseProductOver later stores
            // "5" or "6" and triggers the upload of all stored events.
            EventItemUtil.GetInstance().SaveEventItemToLocal("4", DottingUtils.GetEventSource(nowOrderInfo.purchaseType), string.Empty, string.Empty, item.thirdId, string.Empty, string.Empty, -1);
            // The purchase needs both network reachability and an initialised controller. If
            // either is missing, the attempt fails immediately and the in-progress flag is
            // released.
            if (Application.internetReachability != NetworkReachability.NotReachable && m_StoreController != null)
            {
                // The lookup uses thirdId, the same id used when the products were registered.
                UnityEngine.Purchasing.Product product = m_StoreController.products.WithID(item.thirdId);
                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && !product.availableToPurchase)
                {
                    // When the product exists but cannot be bought, pending receipts are scanned
                    // and consumed first. The attempt still fails through the else branch below.
                    CheckOrderInformation();
                }

                if (product != null && product.availableToPurchase)
                {
                    // The payload is the product id plus a fixed suffix. ProcessPurchase accepts a
                    // receipt only if its developerPayload equals this string.
                    string psw = product.definition.id + "_FruitGoBuy";

                    Debug.Log("product---" + product.metadata.isoCurrencyCode);
                    Debug.Log("product---" + product.metadata.localizedPrice);
                    Debug.Log("product---" + product.metadata.localizedPriceString);

                    nowOrderInfo.payLoad = psw;
                    // The result comes back later through ProcessPurchase or OnPurchaseFailed.
                    m_StoreController.InitiatePurchase(product.definition.storeSpecificId, psw);

                }
                else
                {
                    nowOrderInfo.cantPayReason = "This product is no available or null.";
                    Debug.Log("FruitGoStore Reason self log：" + nowOrderInfo.cantPayReason);
                }
            }
            else
            {
                m_PurchaseInProgress = false;
                nowOrderInfo.cantPayReason = "The store failed to initialize or no network";
                Debug.Log("FruitGoStore Reason self log：" + nowOrderInfo.cantPayReason);
            }

            // A cantPayReason means the purchase never reached the store, so the failure is
            // reported now using the product's thirdId.
            if (nowOrderInfo.cantPayReason != null)
            {
                long endTime = CommonUtil.GetTimeStamps();
                PurchaseProductOver(item.thirdId, false, endTime);
            }
        }
        else
        {
            Debug.Log("FruitGoStore: User Purchasing! (Dont click to fast.)");
        }
    }

    /// <summary>
    /// Final step for every attempt. It stamps the outcome on nowOrderInfo and looks the product up
    /// by thirdId. On success it grants items, refreshes the UI, queues the order for upload and
    /// sends analytics; on failure it picks a tip based on which reason is set. btnCallBack, if
    /// set, receives isSucceed and is cleared, even when the product is not found.
    /// </summary>
    private void PurchaseProductOver(string productId, bool isSucceed, long endTime, string failReason = null)
    {
        nowOrderInfo.isPay = isSucceed;
        nowOrderInfo.endTime = endTime;
        nowOrderInfo.failReason = failReason;

        // If this lookup fails, nothing is granted or logged, but the callback at the end still
        // runs.
        Product p = ProductInfoCenter._instance.GetProduct(productId, 0);

        if (p != null)
        {
            VoidDelegate fun = null;
            string proThirdId = p.thirdId;
            string discountPrice = p.discountPrice;
            if (isSucceed)
            {
                //shop Sign
                Debug.Log("Payment information validation is successful!");
                // Marks the user as a buyer before any items are granted.
                UserManager.Instance.BuySign = "1";
                AddProductProps(productId);
                RefreshPropsNum();
                RefreshLifeAndCoins();
                RefreshRejoin();

                ArchiveManager.SetBoolean(CommonDefine.KEY_BOOL_HAS_PURCHASEED, true);
                // Queues the order and starts its upload at once through the shared listener.
                PaymentInfo payInfo = new PaymentInfo(nowOrderInfo);
                upLoadPaymentInfo.Add(payInfo);
                SetOrderInfo(payInfo);
                if (m_AppStore != null)
                {
                    // Tells the shop UI that buying has ended. The flag is true only for products
                    // whose type is "2" or "4".
                    m_AppStore.SetBuyOver(p.type.Equals("2") || p.type.Equals("4"));
                    GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_FRUITSHOP, GaAnalyticsV4.ACTION_SHOP_PURCHASE_SUCCESS, DottingUtils.GetInstance().StoreShowTimesN.ToString()); 
                    GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_FRUITSHOP, string.Format(GaAnalyticsV4.ACTION_SHOPNAME_PURCHASESUCCESS, proThirdId), DottingUtils.GetGAActionType(nowOrderInfo.purchaseType));
                    // The store show counter is reset after its value has been reported above.
                    DottingUtils.GetInstance().SetStoreShowTimes(0);

                    if (nowOrderInfo.purchaseType == PurchaseProductType.NoAdsAfterPurchase_store)
                    {
                        GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_REMOVEADBUYSUCCESSED, GaAnalyticsV4.CATEGORY_REMOVEADBUYSUCCESSED, null);
                    }
                    if (nowOrderInfo.purchaseType == PurchaseProductType.MapIcon)//商城
                    {
                        AppsFlyerControl.Instance.TrackEvent(string.Format("{0}_MapShop Purchased", productId + "_" + discountPrice), string.Empty);
                    }
                    else
                    {
                        AppsFlyerControl.Instance.TrackEvent(string.Format("{0}_Shop Purchased", productId + "_" + discountPrice), string.Empty);
                        // outmoves
                        if (nowOrderInfo.purchaseType == PurchaseProductType.propFail_Add5Moves || nowOrderInfo.purchaseType == PurchaseProductType.propFail_Add5Moves)
                        {
                            GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_OUT_OF_MOVES, GameInfoManager.CreateInstance().WhatActivity + GaAnalyticsV4.ACTION_OUTOFMOVES_PURCHASED,
                           GameInfoManager.CreateInstance().WinStreakActive == false ? null : GameInfoManager.CreateInstance().WinStreakLevel.ToString()); //1-4) Purchase completed
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(nowOrderInfo.productId))
                {
                    // Without shop UI, the source is read from the catalogue entry's showType. A
                    // value of 2 runs the sale success path with its analytics, and 3 only sends
                    // the "Add5moves Purchased" event.
                    int sType = int.Parse(ProductInfoCenter._instance.GetProductByProductId(nowOrderInfo.productId).showType);
                    // Sale
                    if (sType == 2)
                    {
                        PromotionTip.OnPromotionSuccess(productId);
                        GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_SALE, string.Format(GaAnalyticsV4.ACTION_SALENAME_PURCHASESUCCESS, proThirdId), DottingUtils.GetInstance().PromationShowTimesN.ToString());
                        DottingUtils.GetInstance().SetStoreShowTimes(0);
                        if (nowOrderInfo.purchaseType == PurchaseProductType.NoAdsAfterPurchase_promotion)
                        {
                            GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_REMOVEADBUYSUCCESSED, GaAnalyticsV4.CATEGORY_REMOVEADBUYSUCCESSED, null);
                        }
                        AppsFlyerControl.Instance.TrackEvent(string.Format("{0}_Sale Purchased", productId + "_" + discountPrice), string.Empty);
                    }
                    // Generous
                    else if (sType == 3)
                    {
                        AppsFlyerControl.Instance.TrackEvent(string.Format("{0}_Add5moves Purchased", productId + "_" + discountPrice), string.Empty);
                    }
                }
                CommonTipUI.Instance.ShowPurchaseProductSuccessedTip(fun, ProductInfoCenter._instance.GetProduct(productId, 0));
            }
            else
            {
                //Purchase fail
                if (m_AppStore != null)
                {
                    m_AppStore.SetBuyOver(false);
                    // The three reasons are concatenated into one label, and null parts add
                    // nothing to the string.
                    GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_FRUITSHOP, GaAnalyticsV4.ACTION_SHOP_PURCHASE_FAILED, nowOrderInfo.failReason + nowOrderInfo.cantPayReason + nowOrderInfo.errorReason);
                    GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_FRUITSHOP, string.Format(GaAnalyticsV4.ACTION_SHOPNAME_PURCHASEFAILED, proThirdId), DottingUtils.GetGAActionType(nowOrderInfo.purchaseType));
                }
                else
                {
                    GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_SALE, string.Format(GaAnalyticsV4.ACTION_SALENAME_PURCHASEFAILED, proThirdId), nowOrderInfo.failReason + nowOrderInfo.cantPayReason + nowOrderInfo.errorReason);
                }
                // Only the first non-empty reason chooses the outcome. cantPayReason shows the
                // no-connection tip, failReason shows the purchase-failed tip, and errorReason
                // shows no tip.
                if (!string.IsNullOrEmpty(nowOrderInfo.cantPayReason))
                {
                    Debug.Log("Purchase fail:" + nowOrderInfo.cantPayReason);
                    CommonTipUI.Instance.ShowNoConnectionTip(fun, -2);
                }
                else if (!string.IsNullOrEmpty(nowOrderInfo.failReason))
                {
                    Debug.Log("Purchase fail:" + nowOrderInfo.failReason);
                    CommonTipUI.Instance.ShowPurchaseProductFailedTip(fun);
                }
                else if (!string.IsNullOrEmpty(nowOrderInfo.errorReason))
                {
                    Debug.Log("Purchase fail:" + nowOrderInfo.errorReason);
                    //Has some error, just continue the game.
                    if (fun != null)
                    {
                        fun();
                        fun = null;
                    }
                }
            }

            // Stores event kind "5" on success or "6" on failure, together with the order id, the
            // Google product id and the combined reasons. SendDotingData then uploads the stored
            // events.
            EventItemUtil.GetInstance().SaveEventItemToLocal((isSucceed ? "5" : "6"), DottingUtils.GetEventSource(nowOrderInfo.purchaseType), string.Empty,
                nowOrderInfo.orderId, nowOrderInfo.GPProductId, isSucceed ? "0" : "1", nowOrderInfo.failReason + nowOrderInfo.cantPayReason + nowOrderInfo.errorReason, -1);
            SendDotingData();
        }
        else
        {
            Debug.Log("Product can not find!");
        }

        if (btnCallBack != null)
        {
            btnCallBack(isSucceed);
            btnCallBack = null;
        }
    }

    /// <summary>
    /// Grants the contents of the catalogue product whose thirdId equals id. propId "1" adds coins,
    /// "9" adds unlimited lives, and ids 2 to 8 are mapped by PropsPriceToLocalUtil to client tool
    /// ids; other ids grant nothing. Counts, and any propId tested against the range, must be
    /// numeric strings or int.Parse throws. UpdateSellList is called even when no product matched.
    /// </summary>
    private void AddProductProps(string id)
    {
        if (id != null)
        {
            Product p = null;
            foreach (Product item in ProductInfoCenter._instance.GetAllProduct())
            {
                if (item.thirdId.Equals(id))
                {
                    p = item;
                    break;
                }
            }
            Debug.Log("Purchase success, add props to the user:" + id);
            if (p != null)
            {
                foreach (Basepro pro in p.propList)
                {
                    //Gold
                    if (pro.propId.Equals("1"))
                    {
                        Debug.Log("Fruit Store add coins with Event: " + int.Parse(pro.count));
                        GameInfoManager.CreateInstance().AddCoinsWithEvent(int.Parse(pro.count));
                    }
                    //Life
                    else if (pro.propId.Equals("9"))
                    {
                        DottingUtils.GetInstance().AddUnlimitedLives(int.Parse(pro.count));
                    }
                    else if (int.Parse(pro.propId) >= 2 && int.Parse(pro.propId) <= 8)
                    {
                        int clientPropsId = PropsPriceToLocalUtil.ServerToLocal(pro.propId);
                        GameInfoManager.CreateInstance().AddTools(clientPropsId.ToString(), int.Parse(pro.count));
                    }
                }
            }
            ProductInfoCenter._instance.UpdateSellList(id, 1);
        }
    }

    /// <summary>
    /// Finds UI objects by fixed scene paths and tells them through SendMessage to redraw their
    /// prop counts. Objects that are missing are skipped.
    /// </summary>
    private void RefreshPropsNum()
    {
        //Refesh Map UI props nums.
        GameObject go = GameObject.Find("UICamera/GameCanvas/Props");
        if (go != null)
        {
            go.GetComponent<GamePropsUI>().SendMessage("UpdatePropsNumber");
        }

        //Refesh LevelTaskTipUI (Level Intro UI) props nums
        GameObject levelInfoUI = GameObject.Find("CommonTipUI/LevelTaskTipUI(Clone)");
        if (levelInfoUI != null)
        {
            levelInfoUI.GetComponent<LevelTaskTipUI>().SendMessage("UpdatePropsNumber");
        }
    }

    /// <summary>
    /// Asks the map top bar to redraw lives and coins, and logs when the bar is not in the scene.
    /// </summary>
    private void RefreshLifeAndCoins()
    {
        GameObject go = GameObject.Find("Canvas/MapTop");
        if (go != null)
        {
            go.GetComponent<MapTopPanelControl>().SendMessage("UpdateLifeAndCoins");
        }
        else
        {
            Debug.Log("RefreshLifeAndCoins failed ");
        }
    }

    // rejoin 
    private void RefreshRejoin()
    {
        // Asks the rejoin dialog, if it is open, to refresh its coin display.
        GameObject go = GameObject.Find("CommonTipUI/LevelRushRejoinTip");
        if (go != null)
        {
            go.GetComponent<LevelRushRejoinDialogUI>().SendMessage("RejoinSpeenCoins");
        }
        else
        {
            Debug.Log("RefreshLifeAndCoins failed ");
        }
    }
    //send doting in local
    private class OrderInfoRequestListener : IBaseRequestListener
    {
        /// <summary>
        /// The order currently being uploaded. SetOrderInfo replaces it before each request.
        /// </summary>
        public PaymentInfo payInfo = new PaymentInfo();
        Dictionary<string, string> paymentInfoList;
        /// <summary>
        /// Each get reloads the dictionary from ES2, or creates and saves an empty one if the key
        /// is missing. The loaded instance is left in paymentInfoList, which callers then edit and
        /// save back.
        /// </summary>
        private Dictionary<string, string> PaymentInfoList
        {
            get
            {
                if (ES2.Exists("paymentInfoList"))
                {
                    paymentInfoList = ES2.LoadDictionary<string, string>("paymentInfoList");
                }
                else
                {
                    paymentInfoList = new Dictionary<string, string>();
                    ES2.Save(paymentInfoList, "paymentInfoList");
                }
                return paymentInfoList;
            }
        }

        /// <summary>
        /// Marks the order as uploaded and deletes its stored ES2 copy. It then drops the queue
        /// head, starts the next upload and asks the catalogue to reload its products.
        /// </summary>
        public void OnRequestSuccess(object obj)
        {
            Debug.Log("UpLoadOrderInfo Callback: true, start downLoad new Product.");
            payInfo.isUpload = "1";
            // The dictionary is read again from Easy Save on every PaymentInfoList access, so the
            // Remove below works on the field loaded by this check, and that field is saved.
            if (payInfo.orderId != null && PaymentInfoList.ContainsKey(payInfo.orderId))
            {
                paymentInfoList.Remove(payInfo.orderId);
                ES2.Save(paymentInfoList, "paymentInfoList");
            }
            fruitGoStore.upLoadPaymentInfo.RemoveAt(0);
            fruitGoStore.NextOrderInfoUpLoad();

            ProductInfoCenter._instance.LoadingNewProduct();

        }

        /// <summary>
        /// Saves the order to ES2 as LitJson text keyed by orderId, unless that key is already
        /// stored. The queue is left unchanged, and stored orders are sent again by
        /// CheckOrderInfoUpload at the next start.
        /// </summary>
        public void OnRequestError(object obj, string errorCode, string msg)
        {
            Debug.Log(string.Concat("UpLoadOrderInfo Callback: false. \nerrorCode = ", errorCode, ", masg = ", msg));
            //Local-storage
            Debug.Log("Upload fail,OrderInfo Local-storage: " + payInfo.orderId);
            string jsonStr = JsonMapper.ToJson(payInfo);
            if (PaymentInfoList != null && !PaymentInfoList.ContainsKey(payInfo.orderId))
            {
                paymentInfoList.Add(payInfo.orderId, jsonStr);
                ES2.Save(paymentInfoList, "paymentInfoList");
            }
        }
    }

    /// <summary>
    /// Runs the event upload as a coroutine on this persistent object.
    /// </summary>
    public void SendDotingData()
    {
        StartCoroutine(UploadDottingData());
    }

    /// <summary> 上报：商城、促销打点统计 </summary>
    IEnumerator UploadDottingData()
    {
        // After a short wait, all locally stored event JSON is sent in one request. Nothing is
        // sent when the store returns an empty string or null.
        yield return new WaitForSeconds(.8f);
        string jsonDottingEvent = EventItemUtil.GetInstance().GetEventItemFromLocal();
        if (!string.IsNullOrEmpty(jsonDottingEvent))
        {
            if (jsonDottingEvent.Length > 0)
            {
                StartCoroutine(SendDottingTask(jsonDottingEvent));
            }
            else
            {
                Debug.LogWarning("SendDottingEvent SendDotingData jsonDottingEvent Length is <= 0");
            }
        }
    }

    /// <summary>
    /// Posts the stored events as raw bytes to DotEventUrl using the WWW class.
    /// IsSendDottingToServer is raised before sending and lowered on any failure. On a "200"
    /// resultCode the local events are deleted and the flag stays raised.
    /// </summary>
    private IEnumerator SendDottingTask(string jsonDottingEvent)
    {
        SendDottingEvent.IsSendDottingToServer = true;
        byte[] bytes = Encoding.Default.GetBytes(jsonDottingEvent);
        Debug.Log("商城或者促销 " + jsonDottingEvent);
        WWW www = new WWW(DotEventUrl, bytes);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            CommonResp response = JsonMapper.ToObject<CommonResp>(www.text);
            if ("200".Equals(response.resultCode))
            {
                Debug.Log("商城或者促销 打点数据上传成功" + www.text);
                EventItemUtil.GetInstance().DeleteFromLocal(true);
            }
            else
            {
                Debug.LogError("商城或者促销 上传失败: " + response.resultDesc);
                SendDottingEvent.IsSendDottingToServer = false;
            }
        }
        else
        {
            Debug.Log("商城或者促销 打点数据上传失败");
            SendDottingEvent.IsSendDottingToServer = false;
        }
    }

    /// <summary>
    /// Keeps the controller and the extension provider, records that initialisation succeeded and
    /// caches the product set. It then consumes any receipts left over from earlier sessions.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_ExtensionProvider = extensions;
        m_InternetAvalable = true;
        googleList = m_StoreController.products.set;
        foreach (UnityEngine.Purchasing.Product item in googleList)
        {
            if (item.availableToPurchase)
            {
            }
        }
        //校验是否有为完成的订单
        CheckOrderInformation();
    }

    /// <summary>
    /// Only records the failure and logs its kind. m_StoreController stays null, so later
    /// DoIAPPurchase calls fail with a cantPayReason.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        m_InternetAvalable = false;
        Debug.Log("Billing failed to initialize!");
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                Debug.Log("Billing disabled!");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                Debug.Log("No products available for purchase!");
                break;
        }
    }

    /// <summary>
    /// Unity Purchasing calls this for each completed purchase, including ones not started by
    /// DoIAPPurchase in this session. It validates the receipt, parses the Google order out of the
    /// nested JSON and accepts it only when the developer payload matches. Any failure is recorded
    /// as errorReason, and success means errorReason is still null when PurchaseProductOver is
    /// called.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs eventArgs)
    {
        Debug.Log("Purchase OK: " + eventArgs.purchasedProduct.definition.id);
        Debug.Log("Receipt: " + eventArgs.purchasedProduct.receipt);
        // The guard is released before validation, so a later purchase can start even if this one
        // fails.
        m_PurchaseInProgress = false;
        long endTime = CommonUtil.GetTimeStamps();
        // When no payload was recorded, the code builds the same id-plus-suffix string that
        // DoIAPPurchase would have sent.
        if (string.IsNullOrEmpty(nowOrderInfo.payLoad))
        {
            nowOrderInfo.payLoad = eventArgs.purchasedProduct.definition.id + "_FruitGoBuy";
        }

        //Android Begin===============================================
        if (m_IsGooglePlayStoreSelected)
        {
            try
            {
                // Throws IAPSecurityException for a receipt that fails validation. Its return
                // value is not used; the fields are read from the raw JSON below.
                validator.Validate(eventArgs.purchasedProduct.receipt);

                //解析GP 返回的订单信息
                var unifiedReceipt = JsonUtility.FromJson<UnifiedReceipt>(eventArgs.purchasedProduct.receipt);
                var purchaseReceipt = JsonUtility.FromJson<GooglePurchaseReceipt>(unifiedReceipt.Payload);
                var purchaseOrder = JsonUtility.FromJson<GooglePurchaseOrder>(purchaseReceipt.json);

                // Example: a purchase of product X started by DoIAPPurchase carries the payload
                // "X_FruitGoBuy". It is accepted only if the order's developerPayload is that same
                // string.
                if (unifiedReceipt != null && !string.IsNullOrEmpty(unifiedReceipt.Payload)
                        && purchaseReceipt != null && !string.IsNullOrEmpty(purchaseReceipt.json)
                        && purchaseOrder != null && nowOrderInfo.payLoad.Equals(purchaseOrder.developerPayload))
                {
                    //Purchase success and veryfy success
                    Debug.Log("Receipt is valid. Contents:");
                    nowOrderInfo.orderId = purchaseOrder.orderId;
                    nowOrderInfo.GPProductId = purchaseOrder.productId;
                    if (nowOrderInfo.productId == null)
                    {
                        nowOrderInfo.productId = null;
                    }
                    // Stores the store name from the unified receipt, not a response code.
                    nowOrderInfo.GooglePlayDesc = unifiedReceipt.Store;
                    nowOrderInfo.googleEndTime = purchaseOrder.purchaseTime;
                    nowOrderInfo.purchaseToken = purchaseOrder.purchaseToken;
                    nowOrderInfo.purchaseState = purchaseOrder.purchaseState.ToString();
                    nowOrderInfo.packageName = purchaseOrder.packageName;

                }
                else
                {
                    //Purchase success but veryfy fail
                    nowOrderInfo.errorReason = "payLoad is false.";
                    Debug.Log("FruitGoStore Reason self log：" + nowOrderInfo.errorReason);
                }
            }
            catch (IAPSecurityException e)
            {
                nowOrderInfo.errorReason = "Invalid receipt, not unlocking content. " + e;
                Debug.Log("FruitGoStore Reason IAP Log : IAPSecurityException---->" + nowOrderInfo.errorReason);
            }
        }
        //Android Begin===============================================
        //把商品回调发送到界面

        PurchaseProductOver(eventArgs.purchasedProduct.definition.storeSpecificId, nowOrderInfo.errorReason == null, endTime);

        // Complete is returned for both valid and invalid receipts.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Passes the store's failure reason on as failReason, which selects the purchase-failed tip.
    /// The purchase guard is released afterwards.
    /// </summary>
    public void OnPurchaseFailed(UnityEngine.Purchasing.Product item, PurchaseFailureReason failureReason)
    {
        long endTime = CommonUtil.GetTimeStamps();
        Debug.Log("FruitGoStore Reason IAP log：" + failureReason.ToString());

        PurchaseProductOver(item.definition.storeSpecificId, false, endTime, failureReason.ToString());
        m_PurchaseInProgress = false;
    }

    #region Handle Order Info Upload-------------------------------------------------------------------

    /// <summary>
    /// Loads orders stored after failed uploads, deserialises each with LitJson, queues them and
    /// starts sending the head. Stored entries remain in ES2 until OnRequestSuccess removes them by
    /// orderId.
    /// </summary>
    private void CheckOrderInfoUpload()
    {
        Debug.Log("CheckOrderInfoUpload.");
        Dictionary<string, string> paymentInfoList;
        if (ES2.Exists("paymentInfoList"))
        {
            paymentInfoList = ES2.LoadDictionary<string, string>("paymentInfoList");
        }
        else
        {
            paymentInfoList = new Dictionary<string, string>();
        }
        foreach (string json in paymentInfoList.Values)
        {
            PaymentInfo info = JsonMapper.ToObject<PaymentInfo>(json);
            Debug.Log("Upload OrderInfo Again: " + info.thirdId + "---" + info.orderId);
            upLoadPaymentInfo.Add(info);
        }
        NextOrderInfoUpLoad();
    }

    /// <summary>
    /// Sends only the queue head. The next order is sent from OnRequestSuccess.
    /// </summary>
    private void NextOrderInfoUpLoad()
    {
        if (upLoadPaymentInfo != null && upLoadPaymentInfo.Count > 0)
        {
            SetOrderInfo(upLoadPaymentInfo[0]);
        }
    }

    /// <summary>
    /// Points the shared listener at this order before the request is made, so its callbacks act on
    /// this order.
    /// </summary>
    private void SetOrderInfo(PaymentInfo payInfo)
    {
        orderInfoReq.payInfo = payInfo;
        UserManager.Instance.mOperationManager.SetOrderInfoToServer(payInfo, orderInfoReq);
    }

    /// <summary>
    /// 检查是否有未完成的订单。
    /// 先获取所有有收据的商品
    /// 然后筛选时间已经最近的收据
    /// 然后验证订单号和包名字
    /// 然后消耗商品
    /// </summary>
    private void CheckOrderInformation()
    {
        // Picks products that have a receipt but are not purchasable. For each one, it keeps the
        // newest Google receipt that has a transaction id, keyed by that transaction id.
        Debug.Log("CheckOrderInfo:检查商品是否未消耗");
        Dictionary<string, GooglePlayReceipt> googleReceiptLastDic = new Dictionary<string, GooglePlayReceipt>();
        if (m_StoreController != null)
        {
            foreach (var item in m_StoreController.products.all)
            {
                if (item.hasReceipt && item.availableToPurchase == false)
                {
                    try
                    {
                        var result = validator.Validate(item.receipt);
                        if (result != null)
                        {
                            GooglePlayReceipt nowProduct = null;
                            foreach (IPurchaseReceipt productReceipt in result)
                            {
                                GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
                                if (google != null && !string.IsNullOrEmpty(google.transactionID))
                                {
                                    if (nowProduct == null)
                                    {
                                        nowProduct = google;
                                    }
                                    else
                                    {
                                        // The newest purchaseDate wins. For example, receipts with
                                        // timestamps 100 and 200 keep the one at 200.
                                        if (CommonUtil.GetTimeStampsByDate(google.purchaseDate) > CommonUtil.GetTimeStampsByDate(nowProduct.purchaseDate))
                                        {
                                            nowProduct = google;
                                        }
                                    }

                                }
                            }
                            googleReceiptLastDic.Add(nowProduct.transactionID, nowProduct);
                        }
                    }
                    catch (IAPSecurityException e)
                    {
                        Debug.Log("Invalid receipt, not unlocking content. " + e);
                    }
                }
            }
        }
        //现在 OrderInfo的字典里存放的是最新的结果，key是商品order,
        foreach (string orderKey in googleReceiptLastDic.Keys)
        {
            // Items are granted before the purchase is confirmed. The recovered order is built as
            // paid and confirmed (isConfirm "1"), with no catalogue productId.
            AddProductProps(googleReceiptLastDic[orderKey].productID);
            OrderInfo need = new OrderInfo();
            need.orderId = orderKey;
            need.googleId = null;
            need.isPay = true;
            need.isConfirm = "1";
            need.packageName = googleReceiptLastDic[orderKey].packageName;
            need.productId = null;
            need.GPProductId = googleReceiptLastDic[orderKey].productID;
            need.googleEndTime = (int)CommonUtil.GetTimeStampsByDate(googleReceiptLastDic[orderKey].purchaseDate);
            need.purchaseState = googleReceiptLastDic[orderKey].purchaseState.ToString();
            need.purchaseToken = googleReceiptLastDic[orderKey].purchaseToken.ToString();
            need.failReason = null;

            Debug.Log("Consuming unprocessed Product: " + googleReceiptLastDic[orderKey].productID);
            //由发货方告诉GP 我消耗了这个商品，下次在查询就查询不到了
            m_StoreController.ConfirmPendingPurchase(m_StoreController.products.WithID(googleReceiptLastDic[orderKey].productID));

            // Queued after confirmation. Sending the queue head begins once the loop ends.
            PaymentInfo payInfo = new PaymentInfo(need);
            upLoadPaymentInfo.Add(payInfo);//Only add new. local-storage will check if it exits and avoid repeat upload.

        }
        NextOrderInfoUpLoad();//开始更新订单信息
    }
    #endregion

    /// <summary>
    /// Returns the Unity Purchasing product whose definition id equals id, or null when the store
    /// is not initialised or nothing matches. It also refreshes googleList from the controller.
    /// </summary>
    public UnityEngine.Purchasing.Product GetProductLocalizedPrice(string id)
    {
        UnityEngine.Purchasing.Product p = null;
        if (m_StoreController == null || m_StoreController.products == null)
        {
            Debug.Log(id + ": FruitGoStore is null, or Store no goods.");
            return null;
        }
        googleList = m_StoreController.products.set;
        if (googleList == null)
        {
            return null;
        }
        foreach (UnityEngine.Purchasing.Product item in googleList)
        {
            if (item.definition.id.Equals(id))
            {
                p = item;
                break;
            }
        }
        return p;
    }

    public bool GetInternetAvalable()
    {
        return m_InternetAvalable;
    }

    // Notification that the transaction restore has compeleted. Note that this is iOS/tvOS
    // and macOS only.
    private void OnTransactionsRestored(bool success)
    {
        Debug.Log("Transactions restored.");
    }

    // Notification of a deferred purchase. This is a new transaction that will
    // complete at a later date. The result of the transaction will be reported
    // through the usual ProcessPurchase/OnPurchaseFailed paths. Use this
    // notification to modify your game to show a purchase is pending.
    private void OnDeferred(UnityEngine.Purchasing.Product item)
    {
        // Notification that a deferred purchase was created
        Debug.Log("Purchase deferred: " + item.definition.id);
    }

    /// <summary>
    /// Source of a purchase. It is stored on each order and turned by DottingUtils into analytics
    /// labels and event sources. Fail_DontKown is the default for orders whose source is unknown.
    /// </summary>
    public enum PurchaseProductType
    {
        //Coin Store
        addCoin = 0,
        /// <summary>
        /// Alias with the same value as addCoin.
        /// </summary>
        coins = addCoin,
        //Map Store
        MapIcon = 1,
        /// <summary>
        /// 6元生命
        /// </summary>
        addLife = 2,

        //Sale
        /// <summary>
        /// type2 Level Sale
        /// </summary>
        propOutSide_promotion = 3,
        /// <summary>
        /// inlevel 第一次或未到Enrty
        /// </summary>
        propOutSide_promotion_frist = 4,
        /// <summary>
        /// type3 Level Sale 一般购买（已达到上限）
        /// </summary>
        propOutSide_promotion_nomal = 5,
        /// <summary>
        /// All over Level Sale ，show enter from click props btn
        /// </summary>
        propOutSide_promotion_entrance = 6,
        /// <summary>
        /// inlevel Sale 未从地图点进去的强制促销
        /// </summary>
        add5InSide_promotion = 7,
        //取消广告
        NoAdsAfterPurchase_promotion = 8,

        NoAdsAfterPurchase_store = 9,

        //OutOfMoves
        /// <summary>
        /// prop5Moves type4
        /// </summary>
        propOutSide_Add5Moves = 10,
        /// <summary>
        /// Sale and Store type 11
        /// </summary>
        propOutSide_RainbowFruit = 11,
        /// <summary>
        /// Sale and Store
        /// </summary>
        propOutSide_BombFruit = 12,

        //props inLevel
        /// <summary>
        /// Sale and Point and Store
        /// </summary>
        propInSide_Hammer = 13,
        /// <summary>
        /// Sale and Point and Store
        /// </summary>
        propInSide_RowBreaker = 14,
        /// <summary>
        /// Sale and Point and Store
        /// </summary>
        propInSide_ColumnBreaker = 15,
        /// <summary>
        /// Sale and Point and Store
        /// </summary>
        propInSide_Switcher = 16,

        /// <summary>
        /// Paid for Lives refresh. type5
        /// </summary>
        propFail_Add5Moves = 17,
        /// <summary>
        /// Alias with the same value as propFail_Add5Moves, as Level_Buy10 is for
        /// propFail_Add5Second.
        /// </summary>
        Level_Buy5 = propFail_Add5Moves,
        /// <summary>
        /// Paid for Lives recover.
        /// </summary>
        propFail_Add5Second = 18,
        Level_Buy10 = propFail_Add5Second,
        /// <summary>
        /// rejoin type9
        /// </summary>
        levelRush_Rejoin = 19,
        /// <summary>
        /// type24
        /// </summary>
        WinStreak_Rejoin = 20,
        /// <summary>
        /// Fail to detect purchased content The default case.
        /// </summary>
        Fail_DontKown = 21,
        //Promotion popup: top, bottom (always shown) and without a promotion
        propOutSide_promotion_top = 22,
        propOutSide_promotion_bottom = 23,
        propOutSide_promotion_other = 24,
    }
}
