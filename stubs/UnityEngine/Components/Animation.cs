// Stand-in for Unity's legacy Animation and Animator. The animation clips are absent: plays are
// recorded, nothing is animated, so an Animation is never playing. Animator parameters are stored.
// A prefab may declare a clip's events (m_Events, each with its time into the clip): while the clip
// plays they are sent to the object's scripts, as Unity sends animation events. The clip "" is the
// default one, played as the component is enabled (by an Animation only if it plays automatically).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // An event of a clip: the method functionName, `time` seconds after the clip starts.
    [Serializable]
    public class ClipEvent
    {
        public string clip = string.Empty;
        public float time;
        public string functionName;
    }

    // The events still due of the clip that plays; a new play or a stop drops them.
    internal sealed class ClipEvents
    {
        private readonly List<KeyValuePair<float, string>> m_Due = new List<KeyValuePair<float, string>>();
        private string m_Clip;

        internal void Play(List<ClipEvent> events, string clip)
        {
            Stop(null);
            m_Clip = clip;
            foreach (ClipEvent e in events)
            {
                if (e.clip == clip)
                {
                    int i = m_Due.FindIndex(d => d.Key > Time.time + e.time);
                    m_Due.Insert(i < 0 ? m_Due.Count : i, new KeyValuePair<float, string>(Time.time + e.time, e.functionName));
                }
            }
        }

        // Stops the clip of that name, or whichever plays (null).
        internal void Stop(string clip)
        {
            if (clip == null || clip == m_Clip)
            {
                m_Due.Clear();
            }
        }

        internal void Send(GameObject go)
        {
            while (m_Due.Count > 0 && m_Due[0].Key <= Time.time)
            {
                string function = m_Due[0].Value;
                m_Due.RemoveAt(0);
                go.SendMessage(function);
            }
        }
    }

    public class Animation : Behaviour
    {
        [SerializeField] private bool m_PlayAutomatically = true;
        // Seconds a play lasts (a prefab may set it: the clips themselves are absent).
        [SerializeField] private float m_Length;
        [SerializeField] private List<ClipEvent> m_Events = new List<ClipEvent>();
        [NonSerialized] private float m_PlayedAt = float.NegativeInfinity;
        [NonSerialized] private ClipEvents m_Sending = new ClipEvents();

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
            return Play(string.Empty);
        }

        public bool Play(string animation)
        {
            PlayedClips.Add(animation);
            m_PlayedAt = Time.time;
            m_Sending.Play(m_Events, animation);
            return m_Length > 0;
        }

        public void Stop()
        {
            m_PlayedAt = float.NegativeInfinity;
            m_Sending.Stop(null);
        }

        public void Stop(string name)
        {
            m_Sending.Stop(name);
        }

        private void OnEnable()
        {
            if (m_PlayAutomatically && m_Events.Exists(e => e.clip.Length == 0))
            {
                Play();
            }
        }

        private void OnDisable()
        {
            m_Sending.Stop(null);
        }

        private void Update()
        {
            m_Sending.Send(gameObject);
        }
    }

    public class Animator : Behaviour
    {
        [SerializeField] private List<ClipEvent> m_Events = new List<ClipEvent>();
        [NonSerialized] private ClipEvents m_Sending = new ClipEvents();
        // State names passed to Play, in order.
        [NonSerialized] public List<string> PlayedStates = new List<string>();
        // Triggers set and not consumed (no state machine runs to consume them).
        [NonSerialized] public HashSet<string> Triggers = new HashSet<string>();
        [NonSerialized] private Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();

        public void Play(string stateName)
        {
            PlayedStates.Add(stateName);
            m_Sending.Play(m_Events, stateName);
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

        private void OnEnable()
        {
            if (m_Events.Exists(e => e.clip.Length == 0))
            {
                Play(string.Empty);
            }
        }

        private void OnDisable()
        {
            m_Sending.Stop(null);
        }

        private void Update()
        {
            m_Sending.Send(gameObject);
        }
    }
}
