/*
 * Sets this Text's vertical anchored position from a base height oldDis and an offset distance,
 * with the sign chosen by the CURRENT_LANGUAGE preference, and reapplies it on Start and on each
 * InitLanguage.keepFontSizeRight call.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ControlFontPos : MonoBehaviour
{
    private Text locText;
    private string current_language;

    public float oldDis;
    public float distance;

    void Awake()
    {
        locText = this.GetComponent<Text>();
    }

    void Start()
    {
        InitLanguage.keepFontSizeRight += ChangePos;
        this.ChangePos();
    }

    //短语需要物理修改位置，旧的字体位置
    public void ChangeOldDis(float newDis)
    {
        // Repositions only when the base height actually changes.
        if(oldDis != newDis){
            oldDis = newDis;
            this.ChangePos();
        }
    }

    public void ChangePos()
    {
        current_language = PlayerPrefs.GetString("CURRENT_LANGUAGE");
        // ControlFontSize also calls this method, so the Text is fetched here if Awake has not set
        // it yet.
        if(locText == null){
            locText = this.GetComponent<Text>();
        }

        Vector3 currentPos = ((RectTransform)locText.rectTransform).anchoredPosition;
        // "JP", "KR" and "CN(TW)" move down and every other value moves up: with oldDis 10 and
        // distance 4 the y becomes 6 or 14. The x is kept, and because y is built from oldDis
        // rather than the current y, repeated calls do not drift.
        if (current_language.Equals("JP") || current_language.Equals("KR") || current_language.Equals("CN(TW)"))
        {
            ((RectTransform)locText.rectTransform).anchoredPosition = new Vector3(currentPos.x, oldDis - distance);
        }
        else
        {
            ((RectTransform)locText.rectTransform).anchoredPosition = new Vector3(currentPos.x, oldDis + distance);
        }
    }

    private void OnDestroy()
    {
        InitLanguage.keepFontSizeRight -= ChangePos;
    }
}
