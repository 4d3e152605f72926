/*
 * Shows a no-connection tip whose close button, mask and back action all go through one close
 * handler. Closing runs the registered callback once and clears it, then plays the hide animation
 * and dismisses the dialog after the configured wait.
 */
using ZalvoRo;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace LevleMap.UI
{
    public class NoConnectionTip : BaseTipUI
    {
        public Button CloseButton;
        public Button MaskButton;
        public GameObject gameOverTip;
        public GameObject tipCanvasAnimObject;
        VoidDelegate onClose;
        void Start()
        {
            CloseButton.onClick.AddListener(CloseButtonClicked);
            MaskButton.onClick.AddListener(CloseButtonClicked);
            OnBackClick = CloseButtonClicked;
        }


        void CloseButtonClicked()
        {

            StartCoroutine(DelayClose());
        }

        IEnumerator DelayClose()
        {
            if (onClose != null)
            {
                onClose();
                // Clearing it means a second close during the same showing, such as a click while
                // the animation plays, does not run the callback again.
                onClose = null;
            }
            SoundControl.Instance.PlayButtonClick();
            tipCanvasAnimObject.GetComponent<Animation>().Play("HideTipCanvasAnim");
            yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);
            DialogUIManager.Instance.DismissUI(this);
        }




        public void RegisterClosedCallback(VoidDelegate onClose)
        {
            this.onClose = onClose;
        }
    }
}
