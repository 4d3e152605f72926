/*
 * Holds the ordered level list from the Config/LevelConfig prefab, loaded on first Instance access
 * and kept across scenes under the DontDesotyObjs holder.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ZalvoRo
{
	public class LevelConfig : MonoBehaviour
	{
		public List<LevelInfo> m_LevelList;

		private static LevelConfig m_Instance;

		public static LevelConfig Instance {
			get {
				if (m_Instance == null) {
					GameObject obj = Resources.Load ("Config/LevelConfig") as GameObject;
					if (obj != null) {
						GameObject SessionConfigObject = (GameObject)GameObject.Instantiate (obj);
						m_Instance = SessionConfigObject.GetComponent<LevelConfig> ();
						SessionConfigObject.name = "LevelConfig";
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
		/// Level numbers are 1-based list positions: level 1 is element 0, and 0, negative numbers
		/// or numbers past the list give null.
		/// </summary>
		public LevelInfo GetLevelInfo (int level)
		{
			if (m_LevelList != null) {
				if (level > 0 && level <= m_LevelList.Count) {
					return m_LevelList [level - 1];
				}

			}

			return null;
		}
	}
}
