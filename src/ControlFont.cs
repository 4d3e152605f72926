/*
 * Swaps this Text's font by the CURRENT_LANGUAGE preference on Start and on each
 * InitLanguage.keepFontSizeRight call: "EN" uses the assigned MAXWELL_BOLD font and any other
 * value uses Arial from the OS at size 54.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ControlFont : MonoBehaviour
{
    public Font MAXWELL_BOLD;

    Text haveNumText;
    string current_language;

    void Awake()
    {
        haveNumText = this.GetComponent<Text>();
    }

    void Start()
    {
        InitLanguage.keepFontSizeRight += ChangeTextFont;
        this.ChangeTextFont();
    }

    void ChangeTextFont()
    {
        current_language = PlayerPrefs.GetString("CURRENT_LANGUAGE");
        // A missing preference reads as an empty string, so it takes the Arial branch.
        if (current_language.Equals("EN"))
        {
            haveNumText.font = MAXWELL_BOLD;
        }
        else
		{
            haveNumText.font = Font.CreateDynamicFontFromOSFont("Arial", 54);
        }

        haveNumText.FontTextureChanged();
    }

    private void OnDestroy()
    {
        InitLanguage.keepFontSizeRight -= ChangeTextFont;
    }
}
