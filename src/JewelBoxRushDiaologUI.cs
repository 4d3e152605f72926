/*
 * Tip dialog that the close button, the continue button and the back action all close the same
 * way. Each plays a click sound, waits, plays the hide animation and waits again. Then the object
 * is deactivated instead of being dismissed through DialogUIManager.
 */
using System.Collections;
using ZalvoRo;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class JewelBoxRushDiaologUI : BaseTipUI
{
    public GameObject tipCanvasAnimObject;
    public Button CloseBtn;
    public Button ContuineBtn;

    void Start()
    {
        CloseBtn.onClick.AddListener(OnClosed);
        ContuineBtn.onClick.AddListener(OnClosed);

        OnBackClick = OnClosed;
    }

    void OnClosed()
    {
        StartCoroutine(OkBtnOnClick());
    }

    IEnumerator OkBtnOnClick()
    {
        SoundControl.Instance.PlayButtonClick();
        //关闭弹窗
        yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);
        tipCanvasAnimObject.GetComponent<Animation>().Play("HideTipCanvasAnim");
        yield return new WaitForSeconds (CommonDefine.hideTipCanvasAnimWaitSec);
        this.gameObject.SetActive(false);
    }
}
