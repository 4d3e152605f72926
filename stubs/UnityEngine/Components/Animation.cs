// Stand-in for Unity's legacy Animation and Animator. The animation clips are absent: plays are
// recorded, nothing is animated, so an Animation is never playing. Animator parameters are stored.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        [SerializeField] private bool m_PlayAutomatically = true;
        // Seconds a play lasts (a prefab may set it: the clips themselves are absent).
        [SerializeField] private float m_Length;
        [NonSerialized] private float m_PlayedAt = float.NegativeInfinity;

        // Clip names passed to Play, in order; "" for the default clip.
        [NonSerialized] public List<string> PlayedClips = new List<string>();

        public bool playAutomatically
        {
            get { return m_PlayAutomatically; }
            set { m_PlayAutomatically = value; }
        }

        public bool isPlaying
        {
            get { return Time.time < m_PlayedAt + m_Length; }
        }

        // Returns false, as Unity does when the clip cannot be played.
        public bool Play()
        {
            PlayedClips.Add(string.Empty);
            m_PlayedAt = Time.time;
            return m_Length > 0;
        }

        public bool Play(string animation)
        {
            PlayedClips.Add(animation);
            m_PlayedAt = Time.time;
            return m_Length > 0;
        }

        // Nothing plays, so there is nothing to stop.
        public void Stop()
        {
        }

        public void Stop(string name)
        {
        }
    }

    public class Animator : Behaviour
    {
        // State names passed to Play, in order.
        [NonSerialized] public List<string> PlayedStates = new List<string>();
        // Triggers set and not consumed (no state machine runs to consume them).
        [NonSerialized] public HashSet<string> Triggers = new HashSet<string>();
        [NonSerialized] private Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();

        public void Play(string stateName)
        {
            PlayedStates.Add(stateName);
        }

        public void SetBool(string name, bool value)
        {
            m_Bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return m_Bools.TryGetValue(name, out value) && value;
        }

        public void SetTrigger(string name)
        {
            Triggers.Add(name);
        }
    }
}
