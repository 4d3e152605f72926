/*
 * Hides its own object on a device when a specific Android package is reported installed; the
 * check is skipped in the editor. Otherwise a click plays a sound and, one frame later, shows the
 * tip, sets SweetHugUI.iconClick and sends an analytics event.
 */
using ZalvoRo;
using System.Collections;
using UnityEngine;

public class SweetHug : MonoBehaviour
{
    public GameObject tipSweetHug;

    void Start()
    {
        bool isSweetHugInstalled = false;
        if (!Application.isEditor)
        {
            isSweetHugInstalled = AndroidMethodUtil.IsPkgInstalled("com.picoo.sweethug");
        }
        if (isSweetHugInstalled)
        {
            gameObject.SetActive(false);
        }
    }

    public void ShowSweetHugAd()
    {
        SoundControl.Instance.PlayButtonClick();
        StartCoroutine(OnButtonClickWithInterval());
    }

    IEnumerator OnButtonClickWithInterval()
    {
        yield return null;
        tipSweetHug.SetActive(true);
        SweetHugUI.iconClick = true;
        GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_SWEETHUG_AD_SHOW, GaAnalyticsV4.ACTION_SWEETHUG_AD_ICON_CLICK, string.Empty);
    }
}
