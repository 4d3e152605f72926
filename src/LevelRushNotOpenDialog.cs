/*
 * Dialog whose close button, continue button and back action all play the hide animation, wait
 * CommonDefine.hideTipCanvasAnimWaitSec, run the callback from AddCloseDel if one is set, and then
 * dismiss the dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZalvoRo;

public class LevelRushNotOpenDialog : BaseTipUI
{
    public Button closeBtn;
    public Button contuineBtn;
    VoidDelegate TipsOnClosed;
    public GameObject tipCanvasAnimObject;
    // Use this for initialization
    void Start()
    {
        closeBtn.onClick.AddListener(OnClose);
        contuineBtn.onClick.AddListener(OnClose);
        OnBackClick = new BackEventListener(OnClose);
    }

    /// <summary>
    /// 添加按钮回调函数
    /// </summary>
    /// <param name="onClosed"></param>
    public void AddCloseDel(VoidDelegate onClosed)
    {
        // Only one callback is kept; a later call replaces the earlier one.
        TipsOnClosed = onClosed;
    }

    public override void Show()
    {
        base.Show();
    }

    void OnClose()
    {
        StartCoroutine(OkBtnOnClick());
    }
    IEnumerator OkBtnOnClick()
    {
        SoundControl.Instance.PlayButtonClick();

        tipCanvasAnimObject.GetComponent<Animation>().Play("HideTipCanvasAnim");

        yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);

        // The callback runs after the animation wait and before DismissUI.
        if (TipsOnClosed != null)
        {
            TipsOnClosed();
        }

        DialogUIManager.Instance.DismissUI(this);
    }
}
