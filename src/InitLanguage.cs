/*
 * Applies the language on Awake; SetAllFont reapplies it and fires keepFontSizeRight, and does
 * nothing when no subscriber is registered.
 */
using UnityEngine;

public delegate void KeepFontSizeRight();

public class InitLanguage : MonoBehaviour
{
	public static KeepFontSizeRight keepFontSizeRight;

	void Awake ()
	{
		LanguageUtils.InitLanguage ();
	}

	public static void SetAllFont ()
	{
		if (keepFontSizeRight != null) {
			LanguageUtils.InitLanguage ();
			keepFontSizeRight ();
		}
	}
}
