/*
 * Shows a tip inviting the player to remove ads, and routes a purchase click either to the
 * promotion tip or to the store dialog. Start wires the back action and both buttons, sends a show
 * event to analytics and sets the isShownNoAdsTip flag. Both buttons play the hide animation and
 * then dismiss the dialog. The buy button also picks its next screen with
 * ProductInfoCenter.IsCanShowPromotion.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace ZalvoRo
{
    public class NoAdsAfterPurchaseUI : BaseTipUI
    {

        public Button closeBtn;
        public Button goToBuyBtn;

        void Start()
        {
            // The back action runs the same close path as the close button, so both play the hide
            // animation before dismissal.
            OnBackClick = this.OnClickCloseBtn;
            closeBtn.onClick.AddListener(OnClickCloseBtn);
            goToBuyBtn.onClick.AddListener(OnClickGoToBuy);

            // ------- GA 统计 ------- //
            GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_REMOVEADUISHOW, GaAnalyticsV4.CATEGORY_REMOVEADUISHOW);
            // This flag is set when the tip first starts, not when the player acts on it.
            GameInfoManager.CreateInstance().isShownNoAdsTip = true;
        }
        /// <summary>
        /// 点击关闭按钮
        /// </summary>
        private void OnClickCloseBtn()
        {
            // ------- 音效 ------- //
            SoundControl.Instance.PlayButtonClick();

            // Dismissal runs in a coroutine so the hide animation can finish before the dialog is
            // removed.
            StartCoroutine(PlayAniOverAndDestory());
        }
        IEnumerator PlayAniOverAndDestory()
        {
            transform.Find("tipCanvasAnimObject").GetComponent<Animation>().Play("HideTipCanvasAnim");
            // This waits the shared hide time, not the clip's own length, so the clip and the
            // constant must stay in step.
            yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);
            // ------- Destory Dialog. ------- //
            DialogUIManager.Instance.DismissUI(this);
        }
        /// <summary>
        /// 点击去购买按钮
        /// </summary>
        void OnClickGoToBuy()
        {
            // ------- 音效 ------- //
            SoundControl.Instance.PlayButtonClick();
            // The hide starts before the next screen opens, so this tip animates out while the
            // promotion or store dialog appears.
            StartCoroutine(PlayAniOverAndDestory());

            // ------- GA 统计 ------- //
            GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_REMOVEADCLICKBUY, GaAnalyticsV4.CATEGORY_REMOVEADCLICKBUY);
            // jump to store or promotion view
            if (ProductInfoCenter._instance.IsCanShowPromotion(ProductInfoCenter._instance.GetPromotionProduct()))
            {
                // The promotion tip gets this dialog's ID and the NoAdsAfterPurchase entrance
                // type, so it knows where it was opened from.
                CommonTipUI.Instance.ShowPromotionTip(null, PromotionTip.PromotionEntranceType.NoAdsAfterPurchase, ID);
            }
            else
            {
                // The store dialog's callback dismisses this dialog whatever the purchase result
                // is.
                CommonTipUI.Instance.ShowPurchaseStoreDialog(FruitGoStore.PurchaseProductType.NoAdsAfterPurchase_store, (isSuccess) =>
                {
                    DialogUIManager.Instance.DismissUI(this);
                });
            }
        }
    }
}
