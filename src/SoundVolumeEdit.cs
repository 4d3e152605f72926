/*
 * Builds a sound-testing panel. It scans the Audio folder under Application.dataPath for .mp3 and
 * .wav files, fills the dropdown and SoundConfig's volume list with their bare names, and shows a
 * fixed description for the selected name. Awake must build the list and the descriptions before
 * calling DrdOnChanged, because that handler reads the filled options and dictionary. The
 * dropdown, slider and buttons then drive the shared SoundControl and MusicControl singletons:
 * Play fires the matching clip, the slider sets the live volume of the matching audio source, and
 * Save copies the slider value into the matching SoundInfo entry.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using ZalvoRo;
using UnityEngine.UI;

public class SoundVolumeEdit : MonoBehaviour
{
	public Slider mSlider;
	public Text mSoundText;

	/// <summary>
	/// Name of the selected dropdown option, set by DrdOnChanged; SliderOnValueChanged and
	/// SaveOnClick use it to pick the target audio source and SoundInfo.
	/// </summary>
	private string mCurrentSoundName;

	/// <summary>
	/// Maps a sound name to the text shown in mSoundText; filled once by CreateSoundKeyDesc.
	/// </summary>
	private Dictionary<string,string>  keyDesc = new Dictionary<string,string>();


	private void Awake()
	{


		CreateSoundList();
		CreateSoundKeyDesc();
		// The argument is ignored; DrdOnChanged reads Drd_IPList.value, so the current selection
		// (normally the first sorted name) becomes mCurrentSoundName.
		DrdOnChanged(0);
		// The caption is set by hand here, and the placeholder is kept when no name was read.
		if(string.IsNullOrEmpty(mCurrentSoundName))
		{
			Drd_IPList.captionText.text= "下拉选择";
		}
		else
		{
			Drd_IPList.captionText.text= mCurrentSoundName;
		}
	}


	public Dropdown Drd_IPList;

	private void CreateSoundList()
	{
		string[] path = Directory.GetFileSystemEntries(Application.dataPath+"/Audio");
		Drd_IPList.captionText.text= "下拉选择";
		Drd_IPList.options.Clear();

		// A missing or empty list is replaced; a list that already has entries is kept, and the
		// scanned names are appended to it below.
		if(SoundConfig.Instance.m_VolumeList==null || SoundConfig.Instance.m_VolumeList.Count==0)
		{
			SoundConfig.Instance.m_VolumeList = new List<SoundInfo>();
		}


		List<string> tempList = new List<string>();
		foreach (var item in path)
		{
			// The check is case-sensitive, so files ending in .MP3 or .WAV are not listed.
			if(item.EndsWith(".mp3")||item.EndsWith(".wav"))
			{
				int lastIndex = 0;
				// A backslash is looked for first, so a path with mixed separators is cut at its
				// last backslash. For ".../Audio/nice.wav", lastIndex lands on the final slash,
				// the increment skips it, and "nice.wav" becomes "nice".
				if(item.Contains("\\"))
				{
					lastIndex = item.LastIndexOf("\\");
				}
				else if(item.Contains("/"))
				{
					lastIndex = item.LastIndexOf("/");
				}
				lastIndex++;
				string str = item.Substring(lastIndex);
				str = str.Replace(".mp3",string.Empty).Trim();
				str = str.Replace(".wav",string.Empty).Trim();

			

				tempList.Add(str);
			}
		}
		// The names are sorted before being added to both the dropdown and the volume list, so
		// both get them in the same alphabetical order.
		tempList.Sort();

		foreach (var item in tempList)
		{
			Dropdown.OptionData op = new Dropdown.OptionData();
			op.text = item;
			Drd_IPList.options.Add(op);

			SoundInfo info = new SoundInfo();
			info.name = item;
			// Each scanned sound starts at full volume (1.0); the slider changes this only when
			// Save is clicked.
			info.volume = 1.0f;
			SoundConfig.Instance.m_VolumeList.Add(info);
		}



	}



	void Update () 
	{
	
	}



	/// <summary>
	/// Dictionary.Add throws on a repeated key, so each key must be unique and this method can run
	/// only once per instance. A description appears only when a key matches a scanned file name
	/// exactly.
	/// </summary>
	private void CreateSoundKeyDesc()
	{
		keyDesc.Add("explosive_three","3*3爆炸消除声音");
		keyDesc.Add("tenth_layer","层表示，这里理解为消除的次数.当前第十次");
		keyDesc.Add("eighth_layer","层表示，这里理解为消除的次数.当前第八次");
		keyDesc.Add("ninth_layer","层表示，这里理解为消除的次数.当前第九次");
		keyDesc.Add("seventh_layer","层表示，这里理解为消除的次数.当前第七次");
		keyDesc.Add("sixth_layer","层表示，这里理解为消除的次数.当前第六次");
		keyDesc.Add("fifth_layer","层表示，这里理解为消除的次数.当前第五次");
		keyDesc.Add("fourth_layer","层表示，这里理解为消除的次数.当前第四次");
		keyDesc.Add("third_layer","层表示，这里理解为消除的次数.当前第三次");
		keyDesc.Add("second_layer","层表示，这里理解为消除的次数.当前第二次");
		keyDesc.Add("first_layer","层表示，这里理解为消除的次数.当前第一次");
		keyDesc.Add("jewel_open","打开宝箱");
		keyDesc.Add("map_win_star","地图得星");
		keyDesc.Add("button_click","点击按钮/选择关卡");
		keyDesc.Add("dialog_button_click","点击弹出框");
		keyDesc.Add("levelfinish_success","关卡结束－成功");
		keyDesc.Add("levelfinish_fail","关卡结束－失败");
		keyDesc.Add("levelinside_reach_star","关卡内到达星级");
		keyDesc.Add("leveloutside_reach_star","关卡外得星");
		keyDesc.Add("level_task_appear","关卡任务出现／关开任务消失／boss扔障碍/移后不能消除");
		keyDesc.Add("horizontal_eliminate","横消");
		keyDesc.Add("vertically_eliminate","竖消");
		keyDesc.Add("duckling","小鸭子、足球获取");
		keyDesc.Add("juicy_party","juicy_party");
		keyDesc.Add("level_compelete","level_compelete");
		keyDesc.Add("nice","连着消除了3层或4层时，发出的惊叹");
		keyDesc.Add("lovely","连着消除了5层或6层时，发出的惊叹");
		keyDesc.Add("amazing","连着消除了7层以上，发出的惊叹");
		keyDesc.Add("multistar_chose","多色星选中某一棋子");
		keyDesc.Add("Fun_and_Happy","地图及游戏界面背景音乐");
		keyDesc.Add("Happy","loading界面背景音乐");
		keyDesc.Add("move_next_level","走到下一关");
		keyDesc.Add("icebreak","消除冰块");
	}

	public void DrdOnChanged(int value)
	{
		mCurrentSoundName = Drd_IPList.options[Drd_IPList.value].text;

		// A name with no description leaves mSoundText showing its previous text.
		if(keyDesc.ContainsKey(mCurrentSoundName))
		{
		    mSoundText.text = mCurrentSoundName+"="+keyDesc[mCurrentSoundName];
		}
	}



	/// <summary>
	/// Compares the selected option's text against each known name in turn and calls the matching
	/// play method. A name not listed here, such as an extra file in the folder, plays nothing. The
	/// two background names go to MusicControl and all the others to SoundControl.
	/// </summary>
	public void PlayOnClick()
	{

		//单次
		if(string.Equals(Drd_IPList.options[Drd_IPList.value].text,"explosive_three"))
		{
			SoundControl.Instance.PlayExplosiveThree();
		}
		else if(string.Equals(Drd_IPList.options[Drd_IPList.value].text,"tenth_layer"))
		{
			SoundControl.Instance.PlayTenthLayer();
		}
		else if(string.Equals(Drd_IPList.options[Drd_IPList.value].text,"ninth_layer"))
		{
			SoundControl.Instance.PlayNinthLayer();
		}
		else if(string.Equals(Drd_IPList.options[Drd_IPList.value].text,"eighth_layer"))
		{
			SoundControl.Instance.PlayEighthLayer();
		}
		else if(string.Equals(Drd_IPList.options[Drd_IPList.value].text,"seventh_layer"))
		{
			SoundControl.Instance.PlaySeventhLayer();
		}
		else if(string.Equals(Drd_IPList.options[Drd_IPList.value].text,"sixth_layer"))
		{
			SoundControl.Instance.PlaySixthLayer();
		}
		else if(string.Equals(Drd_IPList.options[Drd_IPList.value].text,"fifth_layer"))
		{
			SoundControl.Instance.PlayFifthLayer();
		}
		else if(string.Equals(Drd_IPList.options[Drd_IPList.value].text,"fourth_layer"))
		{
			SoundControl.Instance.PlayFourthLayer();
		}
		else if(string.Equals(Drd_IPList.options[Drd_IPList.value].text,"third_layer"))
		{
			SoundControl.Instance.PlayThirdLayer();
		}
		else if(string.Equals(Drd_IPList.options[Drd_IPList.value].text,"second_layer"))
		{
			SoundControl.Instance.PlaySecondLayer();
		}
		else if(string.Equals(Drd_IPList.options[Drd_IPList.value].text,"first_layer"))
		{
			SoundControl.Instance.PlayFirstLayer();
		}
		else if(string.Equals(Drd_IPList.options[Drd_IPList.value].text,"jewel_open"))
		{
			SoundControl.Instance.PlayJewelOpen();
		}
		else if(string.Equals(Drd_IPList.options[Drd_IPList.value].text,"map_win_star"))
		{
			SoundControl.Instance.PlayMapWinStar();
		}
		else if(string.Equals(Drd_IPList.options[Drd_IPList.value].text,"button_click"))
		{
			SoundControl.Instance.PlayButtonClick();
		}
		else if(string.Equals(Drd_IPList.options[Drd_IPList.value].text,"dialog_button_click"))
		{
			SoundControl.Instance.PlayDialogButtonClick();
		}
		else if(string.Equals(Drd_IPList.options[Drd_IPList.value].text,"levelfinish_success"))
		{
			SoundControl.Instance.PlayLevelFinishSuccess();
		}
		else if(string.Equals(Drd_IPList.options[Drd_IPList.value].text,"levelfinish_fail"))
		{
			SoundControl.Instance.PlayLevelFinishFail();	
		}
		else if(string.Equals(Drd_IPList.options[Drd_IPList.value].text,"levelinside_reach_star"))
		{
			SoundControl.Instance.PlayLevelInsideReachStar();	
		}
		else if(string.Equals(Drd_IPList.options[Drd_IPList.value].text,"leveloutside_reach_star"))
		{
			SoundControl.Instance.PlayLevelOutsideReachStar();	
		}
		else if(string.Equals(Drd_IPList.options[Drd_IPList.value].text,"level_task_appear"))
		{
			SoundControl.Instance.PlayLevelTaskAppear();	
		}
		else if(string.Equals(Drd_IPList.options[Drd_IPList.value].text,"horizontal_eliminate"))
		{
			SoundControl.Instance.PlayHorizontalEliminate();
		}
		else if(string.Equals(Drd_IPList.options[Drd_IPList.value].text,"vertically_eliminate"))
		{
			SoundControl.Instance.PlayVerticallyEliminate();	
		}
		else if(string.Equals(Drd_IPList.options[Drd_IPList.value].text,"duckling"))
		{
			SoundControl.Instance.PlayDuckling();	
		}
		else if(string.Equals(Drd_IPList.options[Drd_IPList.value].text,"juicy_party"))
		{
			SoundControl.Instance.PlayJuicyParty();	
		}
		else if(string.Equals(Drd_IPList.options[Drd_IPList.value].text,"level_compelete"))
		{
			SoundControl.Instance.PlayLevelCompelete();	
		}
		else if(string.Equals(Drd_IPList.options[Drd_IPList.value].text,"nice"))
		{
			SoundControl.Instance.PlayNice();	
		}
		else if(string.Equals(Drd_IPList.options[Drd_IPList.value].text,"lovely"))
		{
			SoundControl.Instance.PlayLovely();	
		}
		else if(string.Equals(Drd_IPList.options[Drd_IPList.value].text,"amazing"))
		{
			SoundControl.Instance.PlayAmazing();
		}
		else if(string.Equals(Drd_IPList.options[Drd_IPList.value].text,"multistar_chose"))
		{
			SoundControl.Instance.PlayMultiStarChose();	
		}

		//背景
		else if(string.Equals(Drd_IPList.options[Drd_IPList.value].text,"Fun_and_Happy"))
		{
			MusicControl.Instance.PlayBackgroundMusic();	
		}
		else if(string.Equals(Drd_IPList.options[Drd_IPList.value].text,"Happy"))
		{
			MusicControl.Instance.PlayBackground2Music();	
		}

		else if(string.Equals(Drd_IPList.options[Drd_IPList.value].text,"move_next_level"))
		{
			SoundControl.Instance.PlayMoveNextLevel();	
		}

		else if(string.Equals(Drd_IPList.options[Drd_IPList.value].text,"icebreak"))
		{
			SoundControl.Instance.PlayIcebreak();	
		}
		
	}

	public void SaveOnClick()
	{
		// Matches by name, so every SoundInfo whose name equals the current one gets the slider
		// value; nothing changes if none match.
		foreach (var item in SoundConfig.Instance.m_VolumeList)
		{
			if(string.Equals(mCurrentSoundName,item.name))
			{
				item.volume = mSlider.value;
			}
		}

		SaveObj();
	}

	private void SaveObj()
	{
	}

	public void SliderOnValueChanged()
	{
		// These are the same two background names as in PlayOnClick. The volume is set on the
		// whole shared audio source, so it applies to any clip that source plays. It is not stored
		// in SoundConfig until SaveOnClick.
		if(string.Equals(mCurrentSoundName,"Fun_and_Happy") || string.Equals(mCurrentSoundName,"Happy"))
		{
			MusicControl.Instance.mAudiosource.volume = mSlider.value;
		}
		else
		{
			SoundControl.Instance.mAudiosource.volume = mSlider.value;
		}
	}

}
