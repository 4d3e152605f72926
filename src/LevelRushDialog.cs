/*
 * Dialog that, when closed by either button or the back action, plays the hide animation and waits
 * for it. It then stores a fresh LevelRush end time and gift levels through
 * LevelRushManager.SetLevelRushLevelId, runs the caller's callback and dismisses itself. Show sets
 * GiftBoxData's mIsLevelRushDialogShow flag and the close path clears it.
 */
using ZalvoRo;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelRushDialog : BaseTipUI
{
    public GameObject DialogUiAnimObject;
    public Button ContinueBtn;
    public Button CloseBtn;
    VoidDelegate onBtnClicked;

    // Use this for initialization
    void Start()
    {
        ContinueBtn.onClick.AddListener(this.CloseBtnOnClick);
        this.CloseBtn.onClick.AddListener(this.CloseBtnOnClick);

        OnBackClick = new BackEventListener(CloseBtnOnClick);
    }

     IEnumerator PlayDialogSound()
    {
        yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);

        SoundControl.Instance.PlayButtonClick();
    }
    void CloseBtnOnClick()
    {
        StartCoroutine(OkBtnOnClick());
    }

    IEnumerator OkBtnOnClick()
    {
        SoundControl.Instance.PlayButtonClick();

        DialogUiAnimObject.GetComponent<Animation>().Play("HideTipCanvasAnim");

        yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);

        // These steps run only after the hide animation has had time to play. SetLevelRushLevelId
        // writes an end time 30 hours ahead and the two gift-box levels.
        GiftBoxData.Instance.mIsLevelRushDialogShow = false;
        LevelRushManager.SetLevelRushLevelId();
        if (onBtnClicked != null)
        {
            onBtnClicked();
        }
        DialogUIManager.Instance.DismissUI(this);
    }

    /// <summary>
    /// 添加按钮回调函数
    /// </summary>
    /// <param name="onClicked"></param>
    public void AddCloseDel(VoidDelegate onClicked)
    {
        onBtnClicked = onClicked;
    }

    public override void Show()
    {
        base.Show();
        GiftBoxData.Instance.mIsLevelRushDialogShow = true;
    }
}
