/*
 * Holds per-map level marker positions from the Config/MapLevelConfig prefab, loaded lazily and
 * kept under the DontDesotyObjs holder. InitMaps indexes the list into levelmap (levelId to mapId)
 * and backgroundmap (mapId to map entry), then starts a coroutine that loads map textures into
 * mapObjs over several frames. The Get methods scan the serialized list directly and work without
 * InitMaps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZalvoRo
{
	[Serializable]
	public class LevelPositionInfo
	{
		public int levelId;
		public Vector3 position;
	}



	[Serializable]
	public class MapLevelInfo
	{
		public int mapId;
		public List<LevelPositionInfo> levelPositionList;
	}

	public class MapLevelConfig : MonoBehaviour
	{
		public List<MapLevelInfo> m_MapLevelList;
		public Dictionary<int,int> levelmap=new Dictionary<int, int>();

		public Dictionary<int,MapLevelInfo> backgroundmap=new Dictionary<int,MapLevelInfo>();

		public UnityEngine.Object[] mapObjs;
		private static MapLevelConfig m_Instance;

		public static MapLevelConfig Instance {
			get {
				if (m_Instance == null) {
					GameObject obj = Resources.Load ("Config/MapLevelConfig") as GameObject;
					if (obj != null) {
						GameObject SessionConfigObject = (GameObject)GameObject.Instantiate (obj);
						m_Instance = SessionConfigObject.GetComponent<MapLevelConfig> ();
						SessionConfigObject.name = "MapLevelConfig";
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
		/// Linear scan in which the first entry with a matching mapId wins; otherwise null.
		/// </summary>
		public MapLevelInfo GetMapLevelInfo (int mapId)
		{
			if (m_MapLevelList != null) {
				foreach (MapLevelInfo LevelInfo in m_MapLevelList) {
				
					if (LevelInfo.mapId == mapId) {
						return LevelInfo;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns null when the map, its position list or the level is missing.
		/// </summary>
		public LevelPositionInfo GetLevelPositionInfo (int mapId,int levelId)
		{      
			MapLevelInfo mapLevelInfo = GetMapLevelInfo (mapId);
			if (mapLevelInfo != null&&mapLevelInfo.levelPositionList!=null) {

				foreach (LevelPositionInfo LevelInfo in mapLevelInfo.levelPositionList) {
				     
					if (LevelInfo.levelId == levelId) {

						return LevelInfo;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Call once: Dictionary.Add throws on a repeated mapId, including on a second call. A
		/// levelId listed under two maps keeps the first map and only logs the repeat.
		/// </summary>
		public void InitMaps ()
		{
			if (m_MapLevelList.Count > 0) {
				foreach (MapLevelInfo mapLevelInfo in m_MapLevelList) {
					backgroundmap.Add (mapLevelInfo.mapId, mapLevelInfo);
					foreach (LevelPositionInfo LevelInfo in mapLevelInfo.levelPositionList) {
						if (levelmap.ContainsKey (LevelInfo.levelId)) {
							Debug.Log ("ContainsKey levelId:" + LevelInfo.levelId + ", mapId:" + mapLevelInfo.mapId);
						} else {  
							levelmap.Add (LevelInfo.levelId, mapLevelInfo.mapId);
						}
					}
				}
			}
			// Started by name, so renaming LoadMapResources breaks this call without a compile
			// error.
			StartCoroutine ("LoadMapResources");
		}

		public IEnumerator LoadMapResources ()
		{
			mapObjs = new UnityEngine.Object[CommonDefine.ORIGINAL_IMAGE_COUNT];
			// Created only to supply the Sprite type for Resources.Load.
			Sprite sprite = new Sprite ();

			for (int i = 1; i <= CommonDefine.ORIGINAL_IMAGE_COUNT; i++) {
				mapObjs [i - 1] = Resources.Load ("Textures/Map/" + i, sprite.GetType ());
				// Yields one frame after every five loads; with a count of 12 that is after images
				// 5 and 10, plus the final yield.
				if (i % 5 == 0) {
					yield return null;
				}
			}
			yield return null;
			Debug.Log ("Load Map Resources Success!");
		}
	}
}
