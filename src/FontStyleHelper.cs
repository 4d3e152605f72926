/*
 * Picks the attached Text's style once at Start from the saved language setting.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class FontStyleHelper : MonoBehaviour {

	Text text;

	string current_language;

	void Awake(){
		text = GetComponent<Text>();
	}

	void Start () {
		ChangeTextFont();
	}

	void ChangeTextFont(){
		current_language = PlayerPrefs.GetString("CURRENT_LANGUAGE");

		// Matching ignores case; a missing key reads as empty and falls to Bold.
		if(current_language.ToUpper().Contains("CN")){
			text.fontStyle = FontStyle.Normal;
		}else{
			text.fontStyle = FontStyle.Bold;
		}
	}
}
