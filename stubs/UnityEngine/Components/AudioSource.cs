// Stand-in for Unity's AudioSource: no sound is made; plays are counted and settings stored. Clips
// have no length here, so a source started with Play keeps playing until Stop.
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private bool m_Mute;
        [NonSerialized] private bool m_Playing;

        // Play and PlayOneShot calls so far, and the clip of the latest.
        [NonSerialized] public int PlayCount;
        [NonSerialized] public AudioClip LastPlayed;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Math.Max(0f, Math.Min(1f, value)); }
        }

        public bool mute
        {
            get { return m_Mute; }
            set { m_Mute = value; }
        }

        public bool isPlaying
        {
            get { return m_Playing; }
        }

        public void Play()
        {
            m_Playing = true;
            PlayCount++;
            LastPlayed = m_Clip;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        // A disabled or deactivated source stops, as in Unity.
        private void OnDisable()
        {
            m_Playing = false;
        }

        // A one-shot does not change the source's own clip or playing state here.
        public void PlayOneShot(AudioClip clip)
        {
            PlayCount++;
            LastPlayed = clip;
        }
    }
}
