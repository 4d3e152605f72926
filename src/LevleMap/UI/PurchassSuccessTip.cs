/*
 * Success tip shown after a store purchase. SetUIStatus stores a claim callback and picks the
 * title and image from the product. Claim, close and back each call AddProductToUser and then
 * start the closing coroutine. That coroutine runs the callback, plays the hide animation and
 * waits for it. It then dismisses the dialog, clears the menu mask and raises the coins-changed
 * event through GameInfoManager.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using ZalvoRo;

namespace LevleMap.UI
{
    public class PurchassSuccessTip : BaseTipUI
    {
        public Button CloseButton;
        public Button ClaimButton;
        public GameObject tipCanvasAnimObject;

        public Text title;

        public Image image;
        public Sprite productClaim;
        public Sprite coinClaim;
        private VoidDelegate onClaimClicked;

        private void Awake()
        {
            dialogType = DialogUIManager.DialogType.Store;
        }

        // Use this for initialization
        void Start()
        {
            // Added with +=, so a handler already attached to OnBackClick keeps running alongside
            // this one.
            OnBackClick += OnBackPress;
            ClaimButton.onClick.AddListener(ClaimAction);
            CloseButton.onClick.AddListener(CloseButtonClicked);
            MenuControl.isMenuMaskShow = true;
        }

        public void setShowCoin(bool coin)
        {
            // Only a true flag gives the coin sprite; false gives the product sprite.
            image.sprite = (coin ? coinClaim : productClaim);
        }

        public void OnEnable()
        {
            // Set before base.OnEnable runs, so the base method sees a layer of 2 on every enable.
            NeedLayer = 2;
            base.OnEnable();
        }

        private void ClaimAction()
        {
            AddProductToUser();
            StartCoroutine(DelayClose());
        }

        private void AddProductToUser()
        {
            Debug.Log("添加物品");
        }

        private void CloseButtonClicked()
        {
            AddProductToUser();
            StartCoroutine(DelayClose());
        }

        private void OnBackPress()
        {
            AddProductToUser();
            StartCoroutine(DelayClose());
        }

        private IEnumerator DelayClose()
        {
            if (onClaimClicked != null)
            {
                // The callback is kept after it runs, so each close runs it again.
                onClaimClicked();
            }
            SoundControl.Instance.PlayButtonClick();
            tipCanvasAnimObject.GetComponent<Animation>().Play("HideTipCanvasAnim");
            yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);
            DialogUIManager.Instance.DismissUI(this);
            MenuControl.isMenuMaskShow = false;
            bool needGuid = GameController.Instance == null;//商店界面会显示引导界面以及云朵动画，但是内购界面开关关卡不需要
            GameInfoManager.CreateInstance().ExpendCoinsChangedEvent(needGuid);
        }
        public void SetUIStatus(VoidDelegate onClaim, Product mProduct)
        {
            onClaimClicked = onClaim;

            // Defaults to 1, the product image, when no product is given. proClass is read with
            // int.Parse, so a non-numeric value throws. Only class 2 picks the coin sprite: "2"
            // gives coinClaim, while "1" or "3" give productClaim.
            int showType = 1;
            if (mProduct != null)
            {
                showType = int.Parse(mProduct.proClass);
                title.text = mProduct.name;
            }
            setShowCoin(showType == 2);
        }
    }
}
