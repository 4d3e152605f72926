/*
 * Holds configured sound volumes from the Config/SoundConfig prefab, loaded lazily and kept under
 * the DontDesotyObjs holder, and turns the serialized list into a name-to-volume dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZalvoRo
{
	public class SoundConfig : MonoBehaviour
	{
		public List<SoundInfo> m_VolumeList;
		private Dictionary<string, float> m_VolumeValues;
		private static SoundConfig m_Instance;

		public static SoundConfig Instance {
			get {
				if (m_Instance == null) {
					GameObject obj = Resources.Load ("Config/SoundConfig") as GameObject;
					if (obj != null) {
						GameObject SoundConfigObject = (GameObject)GameObject.Instantiate (obj);
						m_Instance = SoundConfigObject.GetComponent<SoundConfig> ();
						SoundConfigObject.name = "SoundConfig";
						DontDesotyObjs.GetInstance ().AddObj (SoundConfigObject);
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
		/// Builds the dictionary on the first call and returns that cached instance afterwards, so
		/// later edits to m_VolumeList are not seen; for a repeated name the first entry's volume
		/// wins.
		/// </summary>
		public Dictionary<string, float> ConvetToVolumeMapData ()
		{
			if (m_VolumeValues == null) {
				m_VolumeValues = new Dictionary<string, float> ();
				foreach (SoundInfo soundInfo in m_VolumeList) {
					if (m_VolumeValues.ContainsKey (soundInfo.name)) {
						continue;
					}
					m_VolumeValues.Add (soundInfo.name, soundInfo.volume);
				}
				return m_VolumeValues;
			}
			return m_VolumeValues;
		}
	}
}
