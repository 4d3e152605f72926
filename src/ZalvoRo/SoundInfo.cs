using System;

namespace ZalvoRo
{
    /// <summary>
    /// One clip's volume in SoundConfig.m_VolumeList.
    /// </summary>
    [Serializable]
    public class SoundInfo
    {
        // Clip name.
        public string name;
        public float volume = 1f;
    }
}
