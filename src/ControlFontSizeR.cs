/*
 * Sets this Text's font size from six inspector sizes keyed by the CURRENT_LANGUAGE preference,
 * and aligns it middle-center or middle-right, on Start and on each InitLanguage.keepFontSizeRight
 * call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ControlFontSizeR : MonoBehaviour
{
    string current_language;

    Text selfText;

    public int EnSize;
    public int JPSize;
    public int KRSize;
    public int PTSize;
    public int ESSize;
    public int CNSize;

    Dictionary<string, int> sizeList = new Dictionary<string, int>();

    public bool isCenter = true;

    void Awake()
    {
        selfText = this.GetComponent<Text>();
    }

    void Start()
    {
        InitLanguage.keepFontSizeRight += SetFontSize;
        this.SetFontSize();
    }

	private void OnDestroy()
	{
        InitLanguage.keepFontSizeRight -= SetFontSize;
    }

	void SetFontSize()
    {
        current_language = PlayerPrefs.GetString("CURRENT_LANGUAGE");
        // The table is filled only while it lacks six entries, so in practice once. Sizes changed
        // in the inspector after the first call are not picked up.
        if (sizeList.Count != 6)
        {
            sizeList.Clear();
            sizeList.Add("EN", EnSize);
            sizeList.Add("JP", JPSize);
            sizeList.Add("KR", KRSize);
            sizeList.Add("PT", PTSize);
            sizeList.Add("ES", ESSize);
            sizeList.Add("CN(TW)", CNSize);
        }

        // A missing preference falls back to "EN". Any code outside the six keys throws
        // KeyNotFoundException.
        if(string.IsNullOrEmpty(current_language))
        {
            current_language = "EN";
        }
        selfText.fontSize = sizeList[current_language];

        if(isCenter)
        {
            selfText.alignment = TextAnchor.MiddleCenter;
        }
        else
        {
            selfText.alignment = TextAnchor.MiddleRight;
        }
    }
}
