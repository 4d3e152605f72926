/*
 * Owns the background-music AudioSource through a singleton that is created on first access from
 * the Resources prefab Prefabs/MusicObject and registered with DontDesotyObjs. The two play
 * methods set the source's volume and swap its clip, then start it only when the saved MUSIC
 * preference is 1. MusicON and MusicOFF start or stop whatever clip is currently assigned.
 * GetVolumeFromSoundName is also the per-clip volume lookup that SoundControl calls before every
 * effect.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace ZalvoRo
{
    public class MusicControl : MonoBehaviour
    {
        public AudioSource mAudiosource;
        public AudioClip mBackground;
        public AudioClip mBackground2;

        private static MusicControl m_Instance;

        public static MusicControl Instance
        {
            get
            {
                // If the prefab is missing, the getter returns null and every later access tries
                // the load again.
                if (m_Instance == null)
                {
                    GameObject prefabObj = Resources.Load("Prefabs/MusicObject") as GameObject;
                    if (prefabObj != null)
                    {
                        GameObject obj = (GameObject)Instantiate(prefabObj);
                        m_Instance = obj.GetComponent<MusicControl>();
                        DontDesotyObjs.GetInstance().AddObj(obj);
                    }
                }
                return m_Instance;
            }
        }

        public void MusicON()
        {
            if (mAudiosource.isPlaying == false)
            {
                mAudiosource.Play();
            }

        }

        public void MusicOFF()
        {
            if (mAudiosource.isPlaying == true)
            {
                mAudiosource.Stop();
            }
        }


        public void PlayBackgroundMusic()
        {
            mAudiosource.volume = GetVolumeFromSoundName("Fun_and_Happy");
            mAudiosource.clip = mBackground;
            // A missing MUSIC key reads as 1, so music plays by default. Any other stored value
            // leaves the new clip assigned but not started, and a later MusicON would start it.
            if (PlayerPrefs.GetInt(CommonDefine.MUSIC, 1) == 1)
            {
                mAudiosource.Play();
            }
        }
        public void PlayBackground2Music()
        {
            mAudiosource.volume = GetVolumeFromSoundName("Happy");
            mAudiosource.clip = mBackground2;
            if (PlayerPrefs.GetInt(CommonDefine.MUSIC, 1) == 1)
            {
                mAudiosource.Play();
            }
        }

        /// <summary>
        /// Fetches the map from SoundConfig.Instance.ConvetToVolumeMapData on each call. It returns
        /// 1 for a null or empty map or for a name that is not listed.
        /// </summary>
        public float GetVolumeFromSoundName(string audioClipName)
        {
            Dictionary<string, float> dict = SoundConfig.Instance.ConvetToVolumeMapData();
            if (dict == null || dict.Count == 0) { return 1;  }

            if (dict.ContainsKey(audioClipName)) { return dict[audioClipName]; }

            return 1;
        }

        void OnApplicationPause(bool pauseStatus)
        {
        }

        /// <summary>
        /// Runs both when the application gains focus and when it loses focus, calling
        /// InitLanguage.SetAllFont each time.
        /// </summary>
        void OnApplicationFocus(bool focusStatus)
        {
            InitLanguage.SetAllFont();
        }

        void Update()
        {
        }

    }
}
