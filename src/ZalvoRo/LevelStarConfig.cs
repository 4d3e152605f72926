/*
 * Holds per-level star records from the Config/LevelStarConfig prefab, loaded lazily by Instance
 * and parented under the DontDesotyObjs holder so it survives scene loads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace ZalvoRo
{

	[Serializable]
	public class LevelStarInfo
	{
		public int levelId;
		public int star1;
		public int star2;
		public int star3;
	}

	public class LevelStarConfig : MonoBehaviour
	{
		public List<LevelStarInfo> m_LevelStarConfigList;

		private static LevelStarConfig m_Instance;

		public static LevelStarConfig Instance {
			get {
				if (m_Instance == null) {
					GameObject obj = Resources.Load ("Config/LevelStarConfig") as GameObject;
					if (obj != null) {
						GameObject SessionConfigObject = (GameObject)GameObject.Instantiate (obj);
						m_Instance = SessionConfigObject.GetComponent<LevelStarConfig> ();
						SessionConfigObject.name = "LevelStarConfig";
						DontDesotyObjs.GetInstance ().AddObj (SessionConfigObject);
					}
				}
				return m_Instance;
			}
		}

		void Awake ()
		{
			m_Instance = this;
		}

		void OnDestroy ()
		{
			m_Instance = null;
		}
		

		/// <summary>
		/// Looks up by list position, not by levelId: level 5 returns element 4 whatever its
		/// levelId holds, so the list must be ordered by level with no gaps.
		/// </summary>
		public LevelStarInfo GetLevelStarInfo (int level)
		{
			if (m_LevelStarConfigList != null) {
				if (level > 0 && level <= m_LevelStarConfigList.Count) {
					return m_LevelStarConfigList [level - 1];
				}
			
			}

			return null;
		}


	}
}
