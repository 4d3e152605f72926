/*
 * Shows a dialog that grants a fixed bonus for finishing every level and then runs the caller's
 * callback. Show appends the dialog through DialogUIManager, grants 50 coins plus one of each of
 * seven prop types, and adds the callback to mRateDelage. The close button, the sweet button and
 * the back action all take the same path: a click sound, the hide animation, a wait of
 * CommonDefine.hideTipCanvasAnimWaitSec, dismissal, and then the callbacks.
 */
using ZalvoRo;
using I2.Loc;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CompletedAllLevelGiftUI : BaseTipUI
{
    public Button closeBtn;
    public Button sweetBtn;

    public GameObject tipCanvasAnimObject;

    /// <summary>
    /// Callbacks that run after the dialog is dismissed. Show uses +=, so each Show call adds
    /// another callback, and all of them run on the next close.
    /// </summary>
    private VoidDelegate mRateDelage;
    void Start()
    {
        closeBtn.onClick.AddListener(onClose);
        sweetBtn.onClick.AddListener(onSweet);
        OnBackClick = onClose;
    }

    void onClose()
    {
        OnCloseButtonClick();
    }

    public void Show(VoidDelegate onClosed)
    {
        DialogUIManager.Instance.ShowDialogUI(this, DialogUIManager.ShowType.Append);
        // The reward is granted when the dialog opens, not when it closes, so every way of closing
        // gives the same result.
        GiveUserAllLevelCompletedReward();
        mRateDelage += onClosed;
    }

    void onSweet()
    {
        OnCloseButtonClick();
    }

    private void OnCloseButtonClick()
    {
        SoundControl.Instance.PlayButtonClick();
        Debug.Log("DelayOnCloseButtonClick mRateDelage =" + (mRateDelage == null));
        StartCoroutine(DelayOnCloseButtonClick());
    }

    private IEnumerator DelayOnCloseButtonClick()
    {
        tipCanvasAnimObject.GetComponent<Animation>().Play("HideTipCanvasAnim");
        // Dismissal waits so the hide animation can finish first.
        yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);
        DialogUIManager.Instance.DismissUI(this);

        // Callbacks run only after DismissUI has been called for this dialog.
        if (mRateDelage != null)
        {
            mRateDelage();
        }
    }

    private void GiveUserAllLevelCompletedReward()
    {
        GameInfoManager.CreateInstance().AddCoinsWithEvent(50);
        GameInfoManager.CreateInstance().AddTools(PropsConfig.Instance.GetPropsInfo(PropsEffectType.AddMoves).propsId.ToString(), 1);
        GameInfoManager.CreateInstance().AddTools(PropsConfig.Instance.GetPropsInfo(PropsEffectType.ElimAnyColor).propsId.ToString(), 1);
        GameInfoManager.CreateInstance().AddTools(PropsConfig.Instance.GetPropsInfo(PropsEffectType.ElimColumn).propsId.ToString(), 1);
        GameInfoManager.CreateInstance().AddTools(PropsConfig.Instance.GetPropsInfo(PropsEffectType.ElimOne).propsId.ToString(), 1);
        GameInfoManager.CreateInstance().AddTools(PropsConfig.Instance.GetPropsInfo(PropsEffectType.ElimRow).propsId.ToString(), 1);
        GameInfoManager.CreateInstance().AddTools(PropsConfig.Instance.GetPropsInfo(PropsEffectType.SwapChess).propsId.ToString(), 1);
        GameInfoManager.CreateInstance().AddTools(PropsConfig.Instance.GetPropsInfo(PropsEffectType.TNT).propsId.ToString(), 1);
    }
}
