/*
 * Picks this Text's font size from a per-language table keyed by the CURRENT_LANGUAGE preference,
 * then sets its alignment, on Start and on each InitLanguage.keepFontSizeRight call. The Localize
 * term chooses the table: the terms "Free" and "Little_Roar_defeated" have fixed sizes, and every
 * other term uses the six inspector sizes. After the size is set, a ControlFontPos on the same
 * object, if present, recomputes its position.
 */
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Localize))]
[RequireComponent(typeof(Text))]
public class ControlFontSize : MonoBehaviour
{
    string current_language;

    Text selfText;
    ControlFontPos textPos;

    public int EnSize;
    public int JPSize;
    public int KRSize;
    public int PTSize;
    public int ESSize;
    public int CNSize;

    //需要单独设置字体
    Dictionary<string, int> sizeList = new Dictionary<string, int>();
    Dictionary<string, int> freeList = new Dictionary<string, int>();
    Dictionary<string, int> roarList = new Dictionary<string, int>();

    public bool isCenter = true;

    void Awake()
    {
        selfText = this.GetComponent<Text>();
        textPos = this.GetComponent<ControlFontPos>();
	}

	void Start()
    {
        InitLanguage.keepFontSizeRight += SetFontSize;
        this.SetFontSize();
    }

    public void SetFontSize()
    {
        selfText = this.GetComponent<Text>();
        // The term is compared exactly and case-sensitively. For example, "Free" with language
        // "KR" gives size 35.
        if (selfText.GetComponent<Localize>().Term.Equals("Free"))
        {
            InitSpecialFontSize("Free");
            SetSpecialFontSize (freeList);
		}
        else if (selfText.GetComponent<Localize>().Term.Equals("Little_Roar_defeated"))
        {
            InitSpecialFontSize("Little_Roar_defeated");
            SetSpecialFontSize(roarList);
        }
        else
        {
            InitSpecialFontSize();
            SetSpecialFontSize (sizeList);
        }
        if(isCenter)
        {
            selfText.alignment = TextAnchor.MiddleCenter;
        }
        else
        {
            selfText.alignment = TextAnchor.MiddleLeft;
        }
   }


    void SetSpecialFontSize(Dictionary<string, int> SpecialList)
    {
        current_language = PlayerPrefs.GetString("CURRENT_LANGUAGE");
        // A missing preference reads as empty and falls back to "EN". A code outside the six keys
        // makes the indexer throw KeyNotFoundException.
        if (string.IsNullOrEmpty(current_language))
        {
            current_language = "EN";
        }
        selfText.fontSize = SpecialList[current_language];
   
        // Lets a ControlFontPos on the same object reapply its language-based offset each time the
        // size is set.
        textPos = this.GetComponent<ControlFontPos>();
        if (textPos != null)
        {
            textPos.ChangePos();
        }
    }

    //新建需要特殊调试的短语，设置大小
    void InitSpecialFontSize(string Term = null)
    {
        // Each table is cleared before it is refilled, because Dictionary.Add throws on a
        // duplicate key and this runs on every SetFontSize call. Rebuilding also picks up
        // inspector size changes.
        if(Term == null)
        {
            sizeList.Clear();
            sizeList.Add("EN", EnSize);
            sizeList.Add("JP", JPSize);
            sizeList.Add("KR", KRSize);
            sizeList.Add("PT", PTSize);
            sizeList.Add("ES", ESSize);
            sizeList.Add("CN(TW)", CNSize);
		}
		else if(Term.Equals("Free"))
        {
            freeList.Clear();
            freeList.Add("EN", 40);
            freeList.Add("JP", 35);
            freeList.Add("KR", 35);
            freeList.Add("PT", 38);
            freeList.Add("ES", 40);
            freeList.Add("CN(TW)", 35);
		}
        else if(Term.Equals("Little_Roar_defeated"))
        {
            roarList.Clear();
            roarList.Add("EN", 70);
            roarList.Add("JP", 65);
            roarList.Add("KR", 50);
            roarList.Add("PT", 70);
            roarList.Add("ES", 55);
            roarList.Add("CN(TW)", 70);
		}
    }

    private void OnDestroy()
    {
        InitLanguage.keepFontSizeRight -= SetFontSize;
    }
}
