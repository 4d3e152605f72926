// The buy-a-prop dialog (prefab Resources/Prefabs/BuyPropsTipCanvas):
// the dialog that sells a pack of a prop for coins, or gives a locked prop for free.
using System.Collections;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using ZalvoRo;

namespace LevelUI
{
    /// <summary>
    /// Buy mode: buyPropsNum of the prop for buyPropsPrice coins; without enough coins the store
    /// opens and the pack is bought when it closes with enough. Give mode: GiveNum of the prop for
    /// free, once (the prop's "_HasTeach_GiveCoin" key). onFinished(true) once the props were
    /// added, onFinished(false) on close.
    /// </summary>
    public class BuyPropsTipUI : BaseTipUI
    {
        // The amount LevelTaskTipUI gives when it teaches a prop.
        public const int GiveNum = 3;

        public Text m_Title;
        public Image m_PropsImage;
        public Text m_PropsNum;
        public Text m_Price;
        public Text m_Coins;
        public Button m_BuyButton;
        public Button m_GiveButton;
        public Button m_CloseButton;
        public GameObject tipCanvasAnimObject;

        /// <summary>
        /// Open sets these four on every showing, and the click handlers and Finish read them; a
        /// second Show replaces the callbacks of the first.
        /// </summary>
        private PropsInfo mPropsInfo;
        private BoolDelegate mOnFinished;
        private VoidDelegate mOnClose;
        /// <summary>
        /// True in give mode. It picks the amount shown, which of the two buttons is active and
        /// therefore which click path can run.
        /// </summary>
        private bool mIsGive;

        /// <summary>
        /// The back action is the same handler as the close button, so going back also reports
        /// onFinished(false) after the hide animation.
        /// </summary>
        void Start()
        {
            m_BuyButton.onClick.AddListener(OnBuyButtonClick);
            m_GiveButton.onClick.AddListener(OnGiveButtonClick);
            m_CloseButton.onClick.AddListener(OnCloseButtonClick);
            OnBackClick = OnCloseButtonClick;
        }

        public void Show(PropsInfo propsInfo, BoolDelegate onFinished, VoidDelegate onClose)
        {
            mIsGive = false;
            Open(propsInfo, onFinished, onClose);
        }

        /// <summary>
        /// Give mode takes no onClose, so closing it only calls onFinished(false).
        /// </summary>
        public void ShowGiveProps(PropsInfo propsInfo, BoolDelegate onFinished)
        {
            mIsGive = true;
            Open(propsInfo, onFinished, null);
        }

        /// <summary>
        /// Every field is overwritten here, so nothing from an earlier showing carries into this
        /// one; onClose may be null.
        /// </summary>
        private void Open(PropsInfo propsInfo, BoolDelegate onFinished, VoidDelegate onClose)
        {
            mPropsInfo = propsInfo;
            mOnFinished = onFinished;
            mOnClose = onClose;
            m_Title.GetComponent<Localize>().Term = propsInfo.name;
            m_PropsImage.sprite = GameResourceConfig.Instance.GetPropsSprite(propsInfo.propsId, true);
            // A pack of 5 shows "x5"; in give mode the label is always "x3" whatever buyPropsNum
            // holds.
            m_PropsNum.text = "x" + (mIsGive ? GiveNum : propsInfo.buyPropsNum);
            m_Price.text = propsInfo.buyPropsPrice.ToString();
            // The coin count is read once when the dialog opens and is not refreshed while it
            // stays up.
            m_Coins.text = GameInfoManager.CreateInstance().coinAmount.ToString();
            // Exactly one of the two buttons is active, matching mIsGive.
            CommonUtil.SetActiveSafe(m_BuyButton.gameObject, !mIsGive);
            CommonUtil.SetActiveSafe(m_GiveButton.gameObject, mIsGive);
            DialogUIManager.Instance.ShowDialogUI(this, DialogUIManager.ShowType.Append);
        }

        private void OnBuyButtonClick()
        {
            SoundControl.Instance.PlayButtonClick();
            // Read by PropsItemUI.AutoRefreshAndBuyProp: the bought prop is selected at once.
            GameMapData.SetHasClickPurchase(true);
            // For example, a price of 100 with 150 coins buys at once: 50 coins are left, the pack
            // is added, then the dialog hides and reports success.
            if (GameInfoManager.CreateInstance().coinAmount >= mPropsInfo.buyPropsPrice)
            {
                BuyProps();
                StartCoroutine(HideAndFinish(true));
            }
            else if (!CommonUtil.NotReachableNetWork() && ProductInfoCenter._instance != null && ProductInfoCenter._instance.isCanShowStoreUI())
            {
                // Hidden while the store is open; OnStoreClosed ends the dialog.
                DialogUIManager.Instance.DismissUI(this);
                // OnStoreClosed settles the outcome when the store closes. HideAndFinish is not
                // used on this path because the dialog is already dismissed.
                CommonTipUI.Instance.ShowPurchaseStoreDialog(GetPurchaseType(mPropsInfo.effectType), OnStoreClosed);
            }
            else
            {
                // With no network or no store to show, only the tip appears and this dialog stays
                // open, so the player can try again or close it.
                CommonTipUI.Instance.ShowNoConnectionTip(null, -2);
            }
        }

        // The coins decide, as in LevelGameOverTipUI: coins held already count.
        private void OnStoreClosed(bool isSuccess)
        {
            // The store's isSuccess is ignored. With a price of 100, 80 coins and nothing bought,
            // 80 < 100 gives Finish(false), which also calls onClose. With 60 coins and 50 bought,
            // 110 >= 100, so the pack is bought and 10 coins remain.
            bool bought = GameInfoManager.CreateInstance().coinAmount >= mPropsInfo.buyPropsPrice;
            if (bought)
            {
                BuyProps();
            }
            Finish(bought);
        }

        /// <summary>
        /// Callers check the coin amount first. This spends the price and adds buyPropsNum of the
        /// prop without any check of its own.
        /// </summary>
        private void BuyProps()
        {
            GameInfoManager.CreateInstance().SpendCoins(mPropsInfo.buyPropsPrice);
            GameInfoManager.CreateInstance().AddTools(mPropsInfo.propsId.ToString(), mPropsInfo.buyPropsNum);
        }

        private void OnGiveButtonClick()
        {
            SoundControl.Instance.PlayButtonClick();
            string key = GetGiveKey(mPropsInfo.effectType);
            // Once the key holds "2", a later give adds nothing but still reports success, so each
            // key hands out the free pack at most once.
            if (!ArchiveManager.GetString(key).Equals("2"))
            {
                GameInfoManager.CreateInstance().AddTools(mPropsInfo.propsId.ToString(), GiveNum);
                ArchiveManager.SetString(key, "2");
            }
            StartCoroutine(HideAndFinish(true));
        }

        private void OnCloseButtonClick()
        {
            SoundControl.Instance.PlayButtonClick();
            StartCoroutine(HideAndFinish(false));
        }

        /// <summary>
        /// The hide animation plays first and the dismissal and callbacks wait the set time, so
        /// onFinished runs only after the wait.
        /// </summary>
        private IEnumerator HideAndFinish(bool isSuccess)
        {
            tipCanvasAnimObject.GetComponent<Animation>().Play("HideTipCanvasAnim");
            yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);
            DialogUIManager.Instance.DismissUI(this);
            Finish(isSuccess);
        }

        /// <summary>
        /// On failure onClose runs before onFinished(false); on success only onFinished(true) runs.
        /// Either callback may be null.
        /// </summary>
        private void Finish(bool isSuccess)
        {
            if (!isSuccess && mOnClose != null)
            {
                mOnClose();
            }
            if (mOnFinished != null)
            {
                mOnFinished(isSuccess);
            }
        }

        // The store entry point of each prop, as DottingUtils groups them.
        private static FruitGoStore.PurchaseProductType GetPurchaseType(PropsEffectType type)
        {
            // Maps each effect type to its store entry, so the store opens on that prop's product.
            switch (type)
            {
                case PropsEffectType.AddMoves:
                    return FruitGoStore.PurchaseProductType.propOutSide_Add5Moves;
                case PropsEffectType.ElimAnyColor:
                    return FruitGoStore.PurchaseProductType.propOutSide_RainbowFruit;
                case PropsEffectType.TNT:
                    return FruitGoStore.PurchaseProductType.propOutSide_BombFruit;
                case PropsEffectType.ElimRow:
                    return FruitGoStore.PurchaseProductType.propInSide_RowBreaker;
                case PropsEffectType.ElimColumn:
                    return FruitGoStore.PurchaseProductType.propInSide_ColumnBreaker;
                case PropsEffectType.SwapChess:
                    return FruitGoStore.PurchaseProductType.propInSide_Switcher;
                // Any type not listed above opens the hammer's entry.
                default:
                    return FruitGoStore.PurchaseProductType.propInSide_Hammer;
            }
        }

        /// <summary>
        /// Chooses the archive key that records whether this prop's free pack was already given.
        /// </summary>
        private static string GetGiveKey(PropsEffectType type)
        {
            switch (type)
            {
                case PropsEffectType.ElimRow:
                    return CommonDefine.KeyElimRowTeachGiveCoin;
                case PropsEffectType.ElimColumn:
                    return CommonDefine.KeyElimColumTeachGiveCoin;
                case PropsEffectType.SwapChess:
                    return CommonDefine.KeySwapChessTeachGiveCoin;
                case PropsEffectType.AddMoves:
                    return CommonDefine.KeyAdd5MovesTeachGiveCoin;
                case PropsEffectType.TNT:
                    return CommonDefine.KeyTNTTeachGiveCoin;
                case PropsEffectType.ElimAnyColor:
                    return CommonDefine.KeyUniversalTeachGiveCoin;
                // Every type not listed shares this key, so giving one of them marks the gift as
                // done for all of them.
                default:
                    return CommonDefine.KeyElimOneTeachGiveCoin;
            }
        }
    }
}
