/*
 * Shows the localized text of this object's Localize term with num filled into its {0}
 * placeholder, and rebuilds it on Start and on each InitLanguage.keepFontSizeRight call.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Localize))]
[RequireComponent(typeof(Text))]
public class ChangeTextNum : MonoBehaviour
{
    Text text;
    Localize textLoc;

    public int num;

    void Awake()
    {
        this.text = this.GetComponent<Text>();
        this.textLoc = this.GetComponent<Localize>();
    }

    void Start()
    {
        InitLanguage.keepFontSizeRight += ChangeNum;
        this.ChangeNum();
    }

    public void ChangeNum()
    {
        // For example, a translation of "Level {0}" with num 5 displays "Level 5".
        text.text = string.Format(ScriptLocalization.Get(this.textLoc.Term), num);
    }


    private void OnDestroy()
    {
        InitLanguage.keepFontSizeRight -= ChangeNum;
    }
}
