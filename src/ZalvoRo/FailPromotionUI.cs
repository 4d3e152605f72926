/*
 * Shows a discounted bundle offer and starts its in-app purchase. Show fetches the offer from
 * ProductInfoCenter, stores two callbacks and activates the panel. Start, run on first activation,
 * wires both buttons, registers for promotion updates and fills the labels through
 * ShowFailPromotion. A purchase disables both buttons until PayResult or the offline path
 * re-enables them.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ZalvoRo;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace ZalvoRo
{
	public class FailPromotionUI: MonoBehaviour
	{
		public Button bigBtn;
		public Text titleText;
		public Text coinNum;
		public Text liveNum;
		public Text propSuitNum;
		public Image propSuitImage;
		public Button buyBtn;
		public Text price;
		public Text oldPrice;
		public Image adsFree;
		private Product product;
		/// <summary>
		/// Runs after every finished purchase attempt; callBack runs only on success.
		/// </summary>
		private VoidDelegate payOverCallBack;
		private VoidDelegate callBack;
		public Sprite sixPropsPic;
		public Sprite sevenPropsPic;
		
		void Start()
		{
			buyBtn.onClick.AddListener(BuyAddPromotionProduct);
			bigBtn.onClick.AddListener(BuyAddPromotionProduct);
			ProductInfoCenter._instance.CallPromotionUpdate(UpdatePromotionProduct);
			ShowFailPromotion();
			GetComponent<Animator>().Play("FailPromotionFlyAnim");
		}
		
		public void Show(VoidDelegate callBack,VoidDelegate payOverCallBack)
		{
			// When no offer exists, the panel stays hidden and the earlier callbacks stay in
			// place.
			product = ProductInfoCenter._instance.GetFailPromotionProduct();
			if (product == null)
			{
				//null handler
				Debug.Log("FailPromotion: FailPromotionProduct is null !");
				return;
			}
			
			this.callBack = callBack;
			this.payOverCallBack = payOverCallBack;
			CommonUtil.SetActiveSafe(gameObject, true);
			AppsFlyerControl.Instance.TrackEvent(product.thirdId + "_" + product.discountPrice + "_Add5moves Show");
			EventItemUtil.GetInstance().SaveEventItemToLocal("20");
		}

		private void UpdatePromotionProduct()
		{
			// Acts only while the panel is visible. Show(null, null) re-fetches the product and
			// reactivates the panel, but it also replaces both callbacks with null.
			if (this!=null && gameObject!=null && gameObject.activeInHierarchy) {
				CommonUtil.SetActiveSafe(gameObject, false);
				Show(null,null);
				if (gameObject.activeInHierarchy) {
					ShowFailPromotion();
				}
			}
		}
		
		private void BuyAddPromotionProduct()
		{
			SoundControl.Instance.PlayButtonClick();
			Debug.Log("No repeat click.");
			// Both buttons start the purchase, so both stay disabled until the attempt ends; the
			// offline branch re-enables them at once.
			buyBtn.enabled = false;
			bigBtn.enabled = false;
			if (CommonUtil.NotReachableNetWork())
			{
				CommonTipUI.Instance.ShowNoConnectionTip();
				ClickButtonCallBack();
			}
			else
			{
				FruitGoStore.fruitGoStore.DoIAPPurchase(product, PayResult, FruitGoStore.PurchaseProductType.add5InSide_promotion);
			}
		}
		
		/// <summary>
		/// Order is the success callback, then the buttons re-enabled, then payOverCallBack
		/// whatever the outcome.
		/// </summary>
		private void PayResult(bool isSuccess)
		{
			if (isSuccess && callBack != null)
			{
				callBack();
			}
			
			ClickButtonCallBack();
			
			if (payOverCallBack != null)
			{
				payOverCallBack();
			}
		}
		
		private void ClickButtonCallBack()
		{
			if (gameObject != null && buyBtn != null)
			{
				Debug.Log("Relieve no repeat click.");
				buyBtn.enabled = true;
				bigBtn.enabled = true;
			}
		}
		
		private void ShowFailPromotion()
		{
			if (product == null) {
				product = ProductInfoCenter._instance.GetFailPromotionProduct();
			}
			// The ads-free badge and the empty title both require BuySign "0" and a highest passed
			// level of at least 6.
			CommonUtil.SetActiveSafe(adsFree.gameObject,UserManager.Instance.BuySign.Equals("0") && !(GameInfoManager.CreateInstance().highestPassedLevel<6));
			int coinCount = 0;
			int liveCount = 0;
			// Ids 1 and 9 give the coin and life counts, and ids 2 to 8 form a suit whose count is
			// the smallest of theirs, with 100 as the start value. Each suit id found is removed
			// from the list, leaving only the absent ids.
			int propSuitCount = 100;
			List<int>propSuitList = new List<int>{2, 3, 4, 5, 6, 7, 8};
			foreach (var basepro in product.propList)
			{
				int propId = int.Parse(basepro.propId);
				if (propId == 1) 
				{
					coinCount = int.Parse(basepro.count);
				} 
				else if(propId >= 2 && propId <= 8)
				{
					if (propSuitCount > int.Parse(basepro.count))
					{
						propSuitCount = int.Parse(basepro.count);
					}
					propSuitList.Remove(int.Parse(basepro.propId));
				}
				else if (propId == 9)
				{
					liveCount = int.Parse(basepro.count);
				}
			}

			// With all seven suit ids, the seven-prop picture is used; with only id 6 absent, the
			// six-prop one. Any other mix, including no suit props, shows x0.
			if (propSuitList.Count == 0)
			{
				propSuitImage.sprite = sevenPropsPic;
			}
			else if (propSuitList.Count == 1 && propSuitList[0] == 6)
			{
				propSuitImage.sprite = sixPropsPic;
			}
			else
			{
				Debug.LogWarning("FailPromotionUI: server failPromotionProduct is false.");
				propSuitImage.sprite = sevenPropsPic;
				propSuitCount = 0;
			}
			
			coinNum.text = "x" + coinCount;
			liveNum.text = "x" + liveCount + "hr";
			propSuitNum.text = "x" + propSuitCount;

			// The cast truncates, so "0.5" gives "50%".
			string offStr = ((int) (float.Parse(product.discountPersent, System.Globalization.CultureInfo.InvariantCulture)*100)) + "%";
			if ((UserManager.Instance.BuySign.Equals("0")) && (GameInfoManager.CreateInstance().highestPassedLevel >= 6) )
			{
				titleText.text = string.Empty;
			}
			else
			{
				string language = PlayerPrefs.GetString("CURRENT_LANGUAGE");
				if (!string.IsNullOrEmpty(language) && (language.Equals("PT") || language.Equals("ES")))
				{
					titleText.fontSize = 35;
					titleText.text = string.Format(product.name + ": \n{0} " + LanguageUtils.Get("OFF"), offStr);
				}
				else
				{
					titleText.fontSize = 45;
					titleText.text = string.Format(product.name + ": {0} " + LanguageUtils.Get("OFF"), offStr);
				}
			}

			// The store's localized price is preferred and the old price is derived from it;
			// otherwise server prices are shown with a fixed "$".
			UnityEngine.Purchasing.Product productGP = FruitGoStore.fruitGoStore.GetProductLocalizedPrice(product.thirdId);
			if (productGP!=null)
			{
				Debug.Log("FailPromotionUI: Get the ProductPrice from GP.");
				price.text = productGP.metadata.localizedPriceString;
				oldPrice.text = GetPriceOldPriceString(productGP);
				// Byte length picks the font size: "$2.99" is 5 bytes, which gives 60 and 48.
				int length=System.Text.Encoding.Default.GetBytes(productGP.metadata.localizedPriceString).Length;
				if (length>8) {
					price.fontSize=45;
					oldPrice.fontSize=38;
				}else{
					price.fontSize=60;
					oldPrice.fontSize=48;
				}
			}
			else
			{
				Debug.Log("FailPromotionUI: Get the ProductPrice from server.");
				price.text = "$" + product.discountPrice;
				oldPrice.text = "$" + product.price;
			}	
		}

		public void InitUI()
		{
			// Puts the panel back at its start position and hides it until Show.
			GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -360);
			CommonUtil.SetActiveSafe(gameObject,false);
		}

		/// <summary>
		/// Removes the numeric price, then digits and ASCII or full-width dots and commas, so
		/// "$2.99" with "2.99" leaves "$".
		/// </summary>
		private string GetPriceUnit(string priceStr,string price)
		{
			string unit = priceStr.Replace(price, string.Empty);
			unit = Regex.Replace(unit, @"\d|[\.\,\。\，]" , string.Empty); //只去掉数字
			Debug.Log("获取到的单位：" + unit);
			return unit;
		}

		private string GetPriceOldPriceString(UnityEngine.Purchasing.Product productGP)
		{
			string oldPriceStr;
			string unit = GetPriceUnit(productGP.metadata.localizedPriceString,productGP.metadata.localizedPrice.ToString());
			float price = (float) productGP.metadata.localizedPrice;
			float discount = 1-float.Parse(product.discountPersent, System.Globalization.CultureInfo.InvariantCulture);
			// Computed as price / (1 - discount); for example 2.99 at 0.5 gives 5.98.
			float oldPrice = price/discount;
			// Above 100 the price is rounded to a whole number and above 10 to one decimal,
			// otherwise to two, so 12.345 gives 12.3.
			if(oldPrice>100)
			{
				oldPriceStr = System.Math.Round(oldPrice,0).ToString(System.Globalization.CultureInfo.InvariantCulture);
			}
			else if(oldPrice>10)
			{
				oldPriceStr = System.Math.Round(oldPrice,1).ToString(System.Globalization.CultureInfo.InvariantCulture);
			}
			else
			{
				oldPriceStr = System.Math.Round(oldPrice,2).ToString(System.Globalization.CultureInfo.InvariantCulture);
			}
			// The numeric part, found by removing the unit, is replaced with the old price, so
			// "$2.99" becomes "$5.98".
			oldPriceStr = productGP.metadata.localizedPriceString.Replace(productGP.metadata.localizedPriceString.Replace(unit, string.Empty), oldPriceStr);
			return oldPriceStr;
		}
	}
}
