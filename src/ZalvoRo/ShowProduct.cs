// The item pack row of the shop (prefab
// Resources/Prefabs/Store/StoreGoodsProps), built like ShowGoldProduct.
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ZalvoRo
{
    /// <summary>
    /// Item pack cell: name, one PropsItem per prop of the pack (cloned from the inactive
    /// PropsList/PropsItem template), price and "New" badge; the first pack shows its FirstMark.
    /// </summary>
    public class ShowProduct : MonoBehaviour
    {
        private Text proName;
        private Transform propsList;
        private GameObject propsTemplate;
        private GameObject firstMark;
        private Button buyBtn;
        private Text money;
        private Image isNewImage;

        private Product product;

        void Awake()
        {
            proName = transform.Find("Name").GetComponent<Text>();
            propsList = transform.Find("PropsList");
            propsTemplate = propsList.Find("PropsItem").gameObject;
            propsTemplate.SetActive(false);
            firstMark = transform.Find("FirstMark").gameObject;

            buyBtn = transform.Find("BuyBtn").GetComponent<Button>();
            money = buyBtn.GetComponentInChildren<Text>();
            isNewImage = buyBtn.transform.Find("Image").GetComponent<Image>();
        }

        public void SetProduct(Product pro, bool isFirst = false)
        {
            this.product = pro;
            proName.text = pro.name;
            CommonUtil.SetActiveSafe(firstMark, isFirst);

            foreach (Basepro prop in pro.propList)
            {
                GameObject item = Instantiate(propsTemplate, propsList);
                item.SetActive(true);
                item.GetComponent<PropsItem>().SetPropsItem(prop);
            }

            // Both the buy button and the whole cell start the purchase.
            buyBtn.onClick.AddListener(OnBuyClicked);
            GetComponent<Button>().onClick.AddListener(OnBuyClicked);

            CommonUtil.SetActiveSafe(isNewImage.gameObject, ProductInfoCenter._instance.isCanShowNew(product));
            // The store's localized price when it has one, else the server's price.
            var productMetadata = FruitGoStore.fruitGoStore.GetProductLocalizedPrice(product.thirdId);
            money.text = productMetadata == null ? "$" + product.discountPrice : productMetadata.metadata.localizedPriceString;
        }

        private void OnBuyClicked()
        {
            SoundControl.Instance.PlayButtonClick();
            ProductInfoCenter._instance.UpdateClickList(product.id);
            CommonUtil.SetActiveSafe(isNewImage.gameObject, ProductInfoCenter._instance.isCanShowNew(product));

            // Disabled until the payment reports back, against repeat purchases.
            buyBtn.enabled = false;
            GetComponent<Button>().enabled = false;
            StartCoroutine(DontClickQuick());
        }

        IEnumerator DontClickQuick()
        {
            yield return new WaitForSeconds(0.2f);
            FruitGoStore.fruitGoStore.DoIAPPurchase(product, PayResult);
        }

        void PayResult(bool isSuccess)
        {
            // The row may be gone: a successful buy rebuilds the shop.
            if (this != null && buyBtn != null)
            {
                buyBtn.enabled = true;
                GetComponent<Button>().enabled = true;
            }
        }
    }
}
