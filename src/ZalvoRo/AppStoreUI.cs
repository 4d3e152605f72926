/*
 * Builds and refreshes a scrollable store screen. Each refresh clears the cards under Content and
 * stacks a promotion card, prop products and coin products downward, growing the content height by
 * each card's height. SetUIStatus records the purchase type and a finish callback, then shows the
 * dialog. OnEnable resets the flags, builds the short list and logs analytics, while the more
 * button rebuilds with every product. Image-load and promotion callbacks, and a successful
 * purchase, rebuild in the current mode. SetBuyBegin and SetBuyOver toggle a pay mask around a
 * purchase, and closing reports whether any purchase succeeded.
 */
using static FruitGoStore;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 显示商店内容
/// </summary>
namespace ZalvoRo
{
    public class AppStoreUI :SpecialTipUI
    {
        /// <summary>
        /// Set in Awake and cleared in OnDisable; UpLoadNewProductPicCallBack checks it so
        /// callbacks arriving while the store is closed do not rebuild it.
        /// </summary>
        public static AppStoreUI _instance;
        Product promotionPro;
        List<Product> proList;
        List<Product> goldProList;

        public Text userCoin;//记录用户所拥有的金币总数
        public Button backBtn;
        public Button moBtn;
        public RectTransform Content;
        public ScrollRect scrollContent;
        public Image payMask;
        public Image adsFree;

        /// <summary>
        /// Local y where the next card is placed; InitUI resets it to -20, each Add method lowers
        /// it by that card's height, and the more button ends up at the final value.
        /// </summary>
        [SerializeField]
        private float nextProductPosY;
        private FruitGoStore.PurchaseProductType purchaseType;

        public bool isMoreOffers;

        /// <summary>
        /// Latches true once any purchase reported to SetBuyOver succeeds while the store is open,
        /// and is passed to the finish callback on close.
        /// </summary>
        bool isSuccess;

        // Use this for initialization
        void Awake()
        {
            _instance = this;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            isMoreOffers = false;
            isSuccess = false;
            // Reopening always starts in the short list.
            UpdateStoreUI(false);
            if (purchaseType == FruitGoStore.PurchaseProductType.MapIcon)
            {
                AppsFlyerControl.Instance.TrackEvent("Map Fruit Shop Show", string.Empty);
            }
            else
            {
                AppsFlyerControl.Instance.TrackEvent("Fruit Shop Show", string.Empty);
            }
            DottingUtils.GetInstance().SetStoreShowTimes(-1);
            GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_FRUITSHOP, GaAnalyticsV4.ACTION_SHOW_FRUITSHOP, DottingUtils.GetGAActionType(purchaseType));
            GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_OUT_OF_MOVES, GaAnalyticsV4.ACTION_OUTOFMOVES_SHOP_SHOW, null);
            EventItemUtil.GetInstance().SaveEventItemToLocal("16", DottingUtils.GetEventSource(purchaseType), "", "", "", "", "", -1);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // With this cleared, UpLoadNewProductPicCallBack does nothing until Awake runs again.
            _instance = null;
            StoreImage._instance.RemoveImageLoadOverCallBack(UpLoadNewProductPicCallBack);
            ProductInfoCenter._instance.RemoveCallPromotionUpdate(UpLoadNewProductPicCallBack);

            EventItemUtil.GetInstance().SaveEventItemToLocal("17", DottingUtils.GetEventSource(purchaseType), "", "", "", "", "", -1);
        }

        void Start()
        {
            // The inherited back hook takes the same close path as the back button.
            OnBackClick = BackToLevelMap;
            backBtn.onClick.AddListener(BackToLevelMap);
            moBtn.onClick.AddListener(() =>
            {
                SoundControl.Instance.PlayButtonClick();
                UpdateStoreUI(true);
            });

            dialogType = DialogUIManager.DialogType.Store;
            StoreImage._instance.AddImageLoadOverCallBack(UpLoadNewProductPicCallBack);
            ProductInfoCenter._instance.CallPromotionUpdate(UpLoadNewProductPicCallBack);
        }

        /// <summary>
        /// With isAll true every product is shown; otherwise at most two props and two coin packs,
        /// reduced further by the rules below.
        /// </summary>
        public void UpdateStoreUI(bool isAll)
        {
            InitUI();
            isMoreOffers = isAll;
            scrollContent.vertical = true;
            promotionPro = ProductInfoCenter._instance.GetStorePromotionProduct();
            proList = ProductInfoCenter._instance.GetProductList();
            goldProList = ProductInfoCenter._instance.GetGoldProList();

            Debug.Log(proList.Count + " - " + goldProList.Count);
            int showProCount;
            int showGoldProCount;

            if (isAll)
            {
                showProCount = proList.Count;
                showGoldProCount = goldProList.Count;
            }
            else
            {
                showProCount = proList.Count < 2 ? proList.Count : 2;
                showGoldProCount = goldProList.Count < 2 ? goldProList.Count : 2;

                // Same condition that shows the adsFree banner in InitUI; it costs one coin slot,
                // so three coin packs in the short list show as one.
                if (UserManager.Instance.BuySign.Equals("0") && GameInfoManager.CreateInstance().highestPassedLevel >= 6)
                {
                    showGoldProCount -= 1;
                }

            }

            // In the short list the promotion uses one of the two prop slots: two props plus a
            // promotion shows the promotion and one prop.
            if (promotionPro != null)
            {
                if (!isAll)
                {
                    showProCount -= 1;
                }
                AddNewPromotionPro(promotionPro);
            }

            for (int i = 0; i < showProCount; i++)
            {
                // The first product is always added, flagged as first, whatever its type.
                if (i == 0)
                {
                    AddNewProduct(proList[i], true);
                }
                else if (isAll)
                {
                    AddNewProduct(proList[i]);
                }
                else
                {
                    // In the short list, type 2 and 4 products are skipped and the count grows by
                    // one so a later product takes the slot. Example: types [1,2,3] with count 2:
                    // i=0 adds, i=1 raises the count to 3, i=2 adds the type 3 item. The loop
                    // stops when the count would pass the list size. A non-numeric type makes
                    // int.Parse throw.
                    int type = int.Parse(proList[i].type);
                    if (type == 2 || type == 4)
                    {
                        showProCount += 1;
                        if (showProCount > proList.Count)
                        {
                            break;
                        }
                    }
                    else
                    {
                        AddNewProduct(proList[i]);
                    }
                }
            }

            for (int i = 0; i < showGoldProCount; i++)
            {
                AddNewGoldProduct(goldProList[i]);
            }

            // Places the more button just below the last card.
            moBtn.gameObject.transform.localPosition = new Vector3(24f, nextProductPosY, 0f);
            // Hidden when neither list has more than two items; otherwise visible only in the
            // short list.
            if (proList.Count <= 2 && goldProList.Count <= 2)
            {
                moBtn.gameObject.SetActive(false);
            }
            else
            {
                moBtn.gameObject.SetActive(!isAll);
            }

        }

        void InitUI()
        {
            payMask.enabled = false;
            nextProductPosY = -20f;
            // Content height restarts at 20 and each card adds its own height, so the height ends
            // as 20 plus the sum of the cards.
            Content.sizeDelta = new Vector2(1080, 20f);

            if (UserManager.Instance.BuySign.Equals("0") && GameInfoManager.CreateInstance().highestPassedLevel >= 6)
            {
                CommonUtil.SetActiveSafe(adsFree.gameObject, true);
                // The top offset is -330 with the banner and -170 without, which leaves room for
                // the banner. The x value is taken from this object's RectTransform.
                scrollContent.GetComponent<RectTransform>().offsetMax = new Vector2(GetComponent<RectTransform>().offsetMax.x, -330);
            }
            else
            {
                CommonUtil.SetActiveSafe(adsFree.gameObject, false);
                scrollContent.GetComponent<RectTransform>().offsetMax = new Vector2(GetComponent<RectTransform>().offsetMax.x, -170);
            }


            userCoin.text = GameInfoManager.CreateInstance().coinAmount.ToString();

            List<Transform> count = Content.GetChildCollection();
            foreach (Transform t in count)
            {
                // Only the child named "More Offers" survives; Unity's Destroy is deferred to the
                // end of the frame, but the new cards are placed by nextProductPosY, not by child
                // count.
                if (!t.gameObject.name.Equals("More Offers"))
                {
                    Destroy(t.gameObject);
                }
            }
        }

        void UpLoadNewProductPicCallBack()
        {
            if (_instance != null)
            {
                UpdateStoreUI(isMoreOffers);
            }
        }

        void AddNewPromotionPro(Product pro)
        {
            // Promotion cards are 602 units tall; prop cards are 549 and coin cards 175.
            GameObject product = Instantiate(Resources.Load("Prefabs/Store/StoreGoodsPromotion")) as GameObject;
            product.transform.SetParent(Content);
            product.transform.localPosition = new Vector3(16.5f, nextProductPosY, 0);
            product.transform.localScale = new Vector3(1, 1, 1);
            nextProductPosY -= 602;
            Content.sizeDelta += new Vector2(0f, 602);
            product.GetComponent<ShowPromotion>().SetProduct(pro);
        }

        void AddNewProduct(Product pro, bool isFirst = false)
        {
            GameObject product = Instantiate(Resources.Load("Prefabs/Store/StoreGoodsProps")) as GameObject;
            product.transform.SetParent(Content);
            product.transform.localPosition = new Vector3(17, nextProductPosY, 0);
            product.transform.localScale = new Vector3(1, 1, 1);
            nextProductPosY -= 549;
            Content.sizeDelta += new Vector2(0f, 549);

            product.GetComponent<ShowProduct>().SetProduct(pro, isFirst);
        }

        void AddNewGoldProduct(Product gPro)
        {
            GameObject product = Instantiate(Resources.Load("Prefabs/Store/StoreGoodsCoins")) as GameObject;
            product.transform.SetParent(Content);
            product.transform.localPosition = new Vector3(17, nextProductPosY, 0);
            product.transform.localScale = new Vector3(1, 1, 1);
            nextProductPosY -= 175;
            Content.sizeDelta += new Vector2(0f, 175);
            product.GetComponent<ShowGoldProduct>().SetProduct(gPro);
        }

        /// <summary>
        /// Static, so the guard is shared by every instance; the mask is turned on only once until
        /// SetBuyOver clears it.
        /// </summary>
        static bool isPaying;
        public void SetBuyBegin()
        {
            if (!isPaying)
            {
                payMask.enabled = true;
                isPaying = true;
            }
        }

        public void SetBuyOver(bool isSuccess)
        {
            isPaying = false;
            userCoin.text = GameInfoManager.CreateInstance().coinAmount.ToString();
            // Only moves false to true, so a later failure cannot undo an earlier success.
            if (!this.isSuccess && isSuccess)
            {
                this.isSuccess = isSuccess;
            }
            if (isSuccess)
            {
                // Rebuilds so the cards reflect what was bought, keeping the current list mode.
                UpdateStoreUI(isMoreOffers);
            }
            payMask.enabled = false;
        }


        private void BackToLevelMap()
        {
            SoundControl.Instance.PlayButtonClick();
            // The callback is cleared after use so a second close does not report again.
            if (mOnFinished != null)
            {
                mOnFinished(isSuccess);
                mOnFinished = null;
            }
            if (FruitGoStore.fruitGoStore.updateShopEntrance != null)
            {
                FruitGoStore.fruitGoStore.updateShopEntrance();
            }
            // The first argument is true only when no GameController instance exists.
            GameInfoManager.CreateInstance().ExpendCoinsChangedEvent(GameController.Instance == null, null);
            CommonUtil.SetActiveSafe(gameObject, false);
        }

        BoolDelegate mOnFinished;
        /// <summary>
        /// Stores the type and callback before Show, so they are in place for the analytics and
        /// close logic that read them.
        /// </summary>
        public void SetUIStatus(FruitGoStore.PurchaseProductType purchaseType, BoolDelegate onFinished)
        {
            this.purchaseType = purchaseType;
            this.mOnFinished = onFinished;
            Show();
        }

        public FruitGoStore.PurchaseProductType GetPurchaseType()
        {
            return purchaseType;
        }

    }
}
