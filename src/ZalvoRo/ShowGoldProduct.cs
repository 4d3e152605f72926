/*
 * Shows one gold product card with its coin count, an optional extra time line, a New badge and a
 * localized price. SetProduct splits the product's props, wires both the card and its buy button
 * to the same handler, and fills the UI. A click records the view in ProductInfoCenter, turns off
 * both buttons, and starts the purchase after a short delay. The purchase callback turns the
 * buttons back on.
 */
using UnityEngine;
using UnityEngine.UI;
namespace ZalvoRo
{
    public class ShowGoldProduct : MonoBehaviour
    {
        private Text coinNum;
        private Transform appendProp;
        private Text time;
        private Button buyBtn;
        private Text money;
        private Image isNewImage;

        private Product product;
        private Basepro coin;
        private Basepro life;

        void Awake()
        {
            // These child paths are fixed, so renaming objects in the prefab breaks Awake.
            coinNum = transform.Find("CoinsFrame/CoinsNum").GetComponent<Text>();

            appendProp = transform.Find("AppendProp");  //无限生命
            time = appendProp.Find("Time").GetComponent<Text>();

            buyBtn = transform.Find("BuyBtn").GetComponent<Button>();
            money = buyBtn.GetComponentInChildren<Text>();
            isNewImage = buyBtn.transform.Find("Image").GetComponent<Image>();
        }


        public void SetProduct(Product pro)
        {
            this.product = pro;

            // The prop with propId 1 becomes the coin count and propId 9 the extra time, the last
            // match winning. A product without a propId 1 prop leaves coin null, and InitProductUI
            // then throws.
            foreach (var item in pro.propList)
            {
                if (int.Parse(item.propId) == 1)   //金币
                {
                    this.coin = item;
                }
                else if (int.Parse(item.propId) == 9)
                {
                    this.life = item;
                }
            }

            buyBtn.onClick.AddListener(OnBuyClicked);
            // The whole card and its buy button share one handler, so a click on either starts the
            // same purchase.
            GetComponent<Button>().onClick.AddListener(OnBuyClicked);

            InitProductUI();

        }


        /// <summary>
        /// 初始化金币商品
        /// </summary>
        void InitProductUI()
        {
            coinNum.text = this.coin.count.ToString();

            if (life != null)
            {
                time.text = this.life.count + "hr";
            }

            CommonUtil.SetActiveSafe(isNewImage.gameObject, ProductInfoCenter._instance.isCanShowNew(product));
            
            // When the store has no localized metadata for the thirdId, the price falls back to
            // "$" plus discountPrice.
            var productMetadata = FruitGoStore.fruitGoStore.GetProductLocalizedPrice(product.thirdId);
            if (productMetadata == null){
                money.text = "$" + product.discountPrice;
            }else{
                money.text = productMetadata.metadata.localizedPriceString;
            }
            
            // The extra time row shows only when a propId 9 prop exists.
            appendProp.gameObject.SetActive(!(life == null));

        }

        private void OnBuyClicked()
        {
            // ------- 音效 ------- //
            SoundControl.Instance.PlayButtonClick();

            // The click is recorded before the badge refreshes, so the New badge hides at once.
            ProductInfoCenter._instance.UpdateClickList(product.id);
            CommonUtil.SetActiveSafe(isNewImage.gameObject, ProductInfoCenter._instance.isCanShowNew(product));


            // Both buttons stay off until the purchase reports back, so a second tap cannot start
            // another purchase.
            buyBtn.enabled = false;
            GetComponent<Button>().enabled = false;
            StartCoroutine(DontClickQuick());
        }

        System.Collections.IEnumerator DontClickQuick()
        {
            Debug.Log("No repeat click.");

            yield return new WaitForSeconds(0.2f);
            //掉用第三方支付逻辑
            FruitGoStore.fruitGoStore.DoIAPPurchase(product, this.PayResult);
        }

        /// <summary>
        /// 点击购买
        /// </summary>
        void PayResult(bool isSuccess)
        {
            ClickButtonCallBack();
        }

        void ClickButtonCallBack()
        {
            // 激活之前，物体可能已经被 Destory 了。
            if (this != null && this.buyBtn != null)
            {
                Debug.Log("Relieve no repeat click.");
                buyBtn.enabled = true;
                GetComponent<Button>().enabled = true;
            }
        }
    }
}
