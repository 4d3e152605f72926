/*
 * Failure tip for a store purchase. OK, close and back all start the same closing coroutine. That
 * coroutine runs the callback stored by SetUIStatus, plays the hide animation and waits for it. It
 * then dismisses the dialog through DialogUIManager and clears the menu mask flag that Start
 * turned on.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using ZalvoRo;

namespace LevleMap.UI
{
    public class PurchassFailureTip : BaseTipUI
    {
        public Button CloseButton;
        public Button OKButton;

        public GameObject tipCanvasAnimObject;

        private VoidDelegate onOkClicked;

        private void Awake()
        {
            dialogType = DialogUIManager.DialogType.Store;
        }

        // Use this for initialization
        void Start()
        {
            OKButton.onClick.AddListener(ButtonClickAction);
            CloseButton.onClick.AddListener(CloseButtonClicked);
            // Assigned rather than added, so this replaces any back handler already set on
            // OnBackClick.
            OnBackClick = OnBackPress;
            MenuControl.isMenuMaskShow = true;
        }

        private void ButtonClickAction()
        {
            StartCoroutine(DelayClose());
        }

        private void CloseButtonClicked()
        {
            StartCoroutine(DelayClose());
        }

        private void OnBackPress()
        {
            StartCoroutine(DelayClose());
        }

        private IEnumerator DelayClose()
        {
            if (onOkClicked != null)
            {
                onOkClicked();
                // Cleared right after the call, before the first yield, so a second close started
                // during the animation finds it null and does not run the callback again.
                onOkClicked = null;
            }
            SoundControl.Instance.PlayButtonClick();
            tipCanvasAnimObject.GetComponent<Animation>().Play("HideTipCanvasAnim");
            yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);
            DialogUIManager.Instance.DismissUI(this);
            MenuControl.isMenuMaskShow = false;
        }

        public void SetUIStatus(VoidDelegate onOkClick)
        {
            this.onOkClicked = onOkClick;
        }
    }
}
