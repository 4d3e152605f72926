/*
 * Holds a designer-edited list of gift box entries on a prefab-backed component and answers
 * lookups by box id. The static Instance property returns the live component. If there is none, it
 * loads and instantiates the prefab from Resources, so callers in any scene can query it.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalvoRo;

public class GiftBoxConfig : MonoBehaviour
{
	public enum GiftBoxType{
		ElimOne=1,     //GiftEffect_Auto     一键消除 
		AddMoves,      //GiftEffect_Step      增加步数
		ElimRow,       //GiftEffect_Row      消除一行
		ElimColumn,    //GiftEffect_Column  消除一列
		ElimAnyColor,  //GiftEffect_ColorAllClear   消除一种颜色
		TNT,           //GiftEffect_bomb          TNT
		SwapChess,         //GiftEffect_Swap    交换棋子
		Coin,            //GiftEffect_Coin     金币
		UnlimitedLife,       //GiftEffect_Life       不限体力时间
	}

	[System.Serializable]
	public class GiftBoxInfo{
		public int giftBoxId;   //gift box Id
		public string giftBoxName;  //gift box Name
		public int giftBoxCount;    //gift box count num
		public GiftBoxType giftBoxEffectType;   //gift box effect type
	}

	public List<GiftBoxInfo> m_GiftBoxList;

	private static GiftBoxConfig m_Instance;
	void Awake(){
		m_Instance = this;
	}

	void OnDestroy(){
		m_Instance = null;
	}

	/// <summary>
	/// Returns null when no instance exists and Config/GiftBoxConfig can't be loaded. Instantiating
	/// runs Awake, which sets m_Instance before GetComponent assigns it again.
	/// </summary>
	public static GiftBoxConfig Instance
	{
		get
		{
			if (m_Instance == null)
			{
				GameObject prefab = Resources.Load("Config/GiftBoxConfig") as GameObject;
				if (prefab != null)
				{
					GameObject instGameObj = GameObject.Instantiate(prefab);
					m_Instance = instGameObj.GetComponent<GiftBoxConfig>();
					instGameObj.name = "GiftBxoConfig";
					DontDesotyObjs.GetInstance().AddObj(instGameObj);
				}
			}
			
			return m_Instance;
		}
	}

	/// <summary>
	/// Linear scan that returns the first entry whose giftBoxId matches, or null when none does.
	/// </summary>
	public GiftBoxConfig.GiftBoxInfo GetGiftBoxInfo(int index){
		foreach (GiftBoxConfig.GiftBoxInfo info in m_GiftBoxList) {
			if (info.giftBoxId == index) {
				return info;
			}
		}
		return null;
	}

	/// <summary>
	/// The result follows the order of m_GiftBoxList, not the requested ids. An entry is added once
	/// per matching id, so ids {3,3} yield it twice. Null or empty input gives an empty list.
	/// </summary>
	public List<GiftBoxConfig.GiftBoxInfo> GetGiftBoxInfoList(List<int> index){
		List<GiftBoxConfig.GiftBoxInfo> giftList = new List<GiftBoxInfo> ();
		if (index != null && index.Count > 0) {
			foreach (GiftBoxConfig.GiftBoxInfo info in m_GiftBoxList) {
				for (int i = 0; i < index.Count; i++) {
					if (info.giftBoxId == index [i]) {
						giftList.Add(info);
					}
				}
			}
		}
		return giftList;
	}
}
