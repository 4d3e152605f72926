// The promotion row at the top of the shop
// (prefab Resources/Prefabs/Store/StoreGoodsPromotion), built like ShowGoldProduct.
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace ZalvoRo
{
    /// <summary>
    /// Promotion cell: name, downloaded picture, discount badge and price. The shop rebuilds its
    /// rows when a picture arrives, so the picture is read once here.
    /// </summary>
    public class ShowPromotion : MonoBehaviour
    {
        private Text title;
        private Image picture;
        private Text discount;
        private Button buyBtn;
        private Text money;

        private Product product;

        void Awake()
        {
            title = transform.Find("Title").GetComponent<Text>();
            picture = transform.Find("Picture").GetComponent<Image>();
            discount = transform.Find("Discount/Text").GetComponent<Text>();
            buyBtn = transform.Find("BuyBtn").GetComponent<Button>();
            money = buyBtn.GetComponentInChildren<Text>();
        }

        public void SetProduct(Product pro)
        {
            this.product = pro;
            title.text = pro.name;
            picture.sprite = StoreImage._instance.GetProImage(pro.picUrl);

            // discountPersent is a fraction: "0.3" shows "30% off"; none or 0 hides the badge.
            float persent = 0;
            float.TryParse(pro.discountPersent, NumberStyles.Float, CultureInfo.InvariantCulture, out persent);
            discount.text = string.Format("{0}% off", Convert.ToInt32(persent * 100));
            CommonUtil.SetActiveSafe(discount.transform.parent.gameObject, persent > 0.01f);

            var productMetadata = FruitGoStore.fruitGoStore.GetProductLocalizedPrice(product.thirdId);
            money.text = productMetadata == null ? "$" + product.discountPrice : productMetadata.metadata.localizedPriceString;

            buyBtn.onClick.AddListener(OnBuyClicked);
        }

        private void OnBuyClicked()
        {
            SoundControl.Instance.PlayButtonClick();
            // Disabled until the payment reports back, against repeat purchases.
            buyBtn.enabled = false;
            StartCoroutine(DontClickQuick());
        }

        IEnumerator DontClickQuick()
        {
            yield return new WaitForSeconds(0.2f);
            FruitGoStore.fruitGoStore.DoIAPPurchase(product, PayResult);
        }

        void PayResult(bool isSuccess)
        {
            if (this != null && buyBtn != null)
            {
                buyBtn.enabled = true;
            }
        }
    }
}
