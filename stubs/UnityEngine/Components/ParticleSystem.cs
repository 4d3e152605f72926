// Stand-in for Unity's ParticleSystem and ParticleSystemRenderer: no particles are made; a system
// plays for its duration plus the particles' lifetime (forever when looping) in game time, then
// counts as stopped. Settings are stored.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            public float constantMin;
            public float constantMax;

            public MinMaxCurve(float constant)
            {
                constantMin = constant;
                constantMax = constant;
            }

            public MinMaxCurve(float min, float max)
            {
                constantMin = min;
                constantMax = max;
            }
        }

        // A view of the system's main settings, stored on the system.
        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public MinMaxCurve startSize
            {
                get { return m_System.m_StartSize; }
                set { m_System.m_StartSize = value; }
            }

            public int maxParticles
            {
                get { return m_System.m_MaxParticles; }
                set { m_System.m_MaxParticles = value; }
            }
        }

        // Unity's defaults, except looping: the game's effects are one-shot bursts, so a system
        // whose prefab does not say so is taken as not looping.
        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private float m_StartLifetime = 5f;
        [SerializeField] private bool m_Looping = false;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private MinMaxCurve m_StartSize = new MinMaxCurve(1f);
        [SerializeField] private int m_MaxParticles = 1000;
        [SerializeField] private Color m_StartColor = new Color(1f, 1f, 1f, 1f);
        [NonSerialized] private bool m_Playing;
        [NonSerialized] private float m_PlayStart;

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public Color startColor
        {
            get { return m_StartColor; }
            set { m_StartColor = value; }
        }

        public bool isPlaying
        {
            get
            {
                return m_Playing && gameObject.activeInHierarchy
                    && (m_Looping || Time.time - m_PlayStart < m_Duration + m_StartLifetime);
            }
        }

        public bool isStopped
        {
            get { return !isPlaying; }
        }

        public void Play()
        {
            if (isPlaying)
            {
                return;
            }
            m_Playing = true;
            m_PlayStart = Time.time;
        }

        // No particles are alive, so stopping is immediate.
        public void Stop()
        {
            m_Playing = false;
        }

        private void OnEnable()
        {
            if (m_PlayOnAwake)
            {
                Play();
            }
        }

        private void OnDisable()
        {
            m_Playing = false;
        }
    }

    public class ParticleSystemRenderer : Renderer
    {
    }
}
