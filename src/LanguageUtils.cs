/*
 * Picks and applies the I2 Localization language, maps system language names to language codes,
 * and wraps term lookups. InitLanguage keeps the code saved in PlayerPrefs only when it equals the
 * code derived from the device's system language. Otherwise it derives a new code, falling back to
 * English, and ApplyLanguage saves it. The name-to-code dictionary and the term list are filled on
 * first use and reused after that.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

/// <summary>
/// 游戏里要用到的app_Name，这里是测试用的
/// </summary>
/// 18/05/07 星期一
/// LanguageUtils用于其他脚本获取对应语种的方法
public class LanguageUtils
{
	public const string App_Name = "App_Name";
	public const string SPINNER_FREE = "Free";
	public const string SPINNER_LOCKED = "LOCKED";
	public const string TIMS_DAYSLEFT = "Tims_DaysLeft";

	public const string Term_Get = "Get";
	public const string Term_Notification_Nomal = "Nomal_Levelrush_Start";
	public const string Term_Notification_Santa = "Santa_Levelrush_start";
	public const string Term_SantaLevelRushEnd = "LevelRush_Santa_End";
	public const string Term_SantaLevelRushClick = "Complete the level to open reward box";

	public const string Term_notifcation_spin_no_emoji = "Notifcation_Spin_No_Emoji";
	public const string Term_notificaion_level_no_emoji = "Notificaion_Level_No_Emoji";


    public const string Language_English = "EN";
    public const string Language_Chinese = "CN(TW)";
    public const string Language_Japanese = "JP";
    public const string Language_Korean = "KR";
    public const string Language_Portuguese = "PT";
    public const string Language_Spanish = "ES";
	public const string SupportCountry = "en,es,pt,ko,ja,cn(tw)";
     /// <summary>多语言字典</summary>
    static Dictionary<string, string> languageDictionary = new Dictionary<string, string>();

    public const string CURRENT_LANGUAGE = "CURRENT_LANGUAGE";

	static List<string> keyList;

	static void InitLanguageDictionary()
	{
		languageDictionary.Add("English", Language_English);
		languageDictionary.Add("Japanese", Language_Japanese);
		languageDictionary.Add("Korean", Language_Korean);
		languageDictionary.Add("Portuguese", Language_Portuguese);
		languageDictionary.Add("Spanish", Language_Spanish);
	}

	static void InitKeyList()
	{
		keyList = LocalizationManager.GetTermsList();
	}

	public static void InitLanguage()
	{
		string language = PlayerPrefs.GetString(CURRENT_LANGUAGE);

		string localLanguage = Application.systemLanguage.ToString();
		// A saved choice survives only if it matches the system language's code. E.g. a saved "JP"
		// on a Japanese device is kept, while on an English device SetLocalLanguage replaces it
		// with "EN".
		if (!string.IsNullOrEmpty(language) && language.Equals(LanguageUtils.GetLanguageCode(localLanguage))) {
			ApplyLanguage(language);
		} else {
			SetLocalLanguage(localLanguage);
		}
	}

	public static void SetLocalLanguage(string localLanguage)
	{
		// System languages with no mapping, e.g. French, give null here and fall back to English.
		string language = GetLanguageCode(localLanguage);
		if (string.IsNullOrEmpty(language)) {
			language = Language_English;
		}
		ApplyLanguage(language);
	}

	public static string GetLanguageCode(string _localLanguage)
	{
        // The map is filled once, on the first call; Chinese is not in it and is handled below.
        if (languageDictionary.Count == 0)
        {
            InitLanguageDictionary();
        }
        string result = null;
		// Chinese variants go by the Android country code: a code containing "hk" selects English,
		// and anything else, including a missing code, selects "CN(TW)".
		if(_localLanguage.Equals("ChineseTraditional")||_localLanguage.Equals("Chinese"))
		{
			string str=AndroidMethodUtil.GetAndroidCoutryCode();
			if(string.IsNullOrEmpty(str))
			{
				str="code";
			}
			if(str.ToLower().Contains("hk"))
			{
				return Language_English;
			}
			return Language_Chinese;
		}
		if (languageDictionary.ContainsKey(_localLanguage))
		{
            languageDictionary.TryGetValue(_localLanguage, out result);
        }
        return result;
    }

	/// <summary>
	/// Applies the language.
	/// </summary>
	/// <param name="_language">Language.</param>
	public static void ApplyLanguage(string _language)
	{
		// The code is applied and saved only when the localization manager has that language;
		// otherwise the current language and the saved preference stay unchanged.
		if (LocalizationManager.HasLanguage(_language, true, true)) {
			LocalizationManager.CurrentLanguage = _language;
			PlayerPrefs.SetString(CURRENT_LANGUAGE, _language);
		}
	}

	public static void SetText(Localize loc, string term)
	{
		// Terms missing from the cached term list are ignored, and the Localize component keeps
		// its current term.
		if (Contains(term)) {
			loc.SetTerm(term, null);
		}
	}

	private static bool Contains(string name)
	{
		// The term list is fetched once and cached; terms added afterwards are never seen here.
		if (keyList == null) {
			InitKeyList();
		}
		return keyList.Contains(name);
	}

  public static string Get(string term, bool fixForRTL = false, int maxLineLengthForRTL = 0)
		{
			return ScriptLocalization.Get(term, fixForRTL, maxLineLengthForRTL);
		}
		
		public static List<LanguageItem> GetLanguageItems()
		{
			List<LanguageItem> list = new List<LanguageItem>();
			var languages = LocalizationManager.GetAllLanguages();
			foreach (var item in languages) {
				// Each available language becomes one item, flagged when it equals the current
				// language.
				bool isSelected = LocalizationManager.CurrentLanguage.Equals(item);
				LanguageItem languageItem = new LanguageItem(item, isSelected);
				list.Add(languageItem);
			}

			return list;
		}
}

public class LanguageItem
{
	public string language;
	public bool isSelected;
	public LanguageItem(string _language, bool _isSelected)
	{
		this.language = _language;
		this.isSelected = _isSelected;
	}
}
