// Stand-in for the Unity engine: ParticleSystem, which keeps its settings and whether it plays; no particles are simulated.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private float m_Duration = 5f;
        private MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);
        [NonSerialized] private bool playing;

        /// <summary>A colour setting; here always a single colour.</summary>
        [Serializable]
        public struct MinMaxGradient
        {
            private Color m_Color;

            public MinMaxGradient(Color color)
            {
                m_Color = color;
            }

            internal Color color
            {
                get { return m_Color; }
                set { m_Color = value; }
            }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }

        /// <summary>The main settings, read and written through to the system.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            /// <summary>How long one cycle of emission lasts, in seconds.</summary>
            public float duration
            {
                get { return system.m_Duration; }
                set { system.m_Duration = value; }
            }

            public MinMaxGradient startColor
            {
                get { return system.m_StartColor; }
                set { system.m_StartColor = value; }
            }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        /// <summary>Whether it emits: from Play until Stop.</summary>
        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.playing = true;
            }
        }

        /// <summary>Stops emitting; as no particles are simulated, none live on after it.</summary>
        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.playing = false;
            }
        }

        /// <summary>Removes the live particles; none are simulated, so there are none to remove.</summary>
        public void Clear(bool withChildren = true)
        {
        }

        /// <summary>Whether it (or with children, any of them) still emits or has live particles.</summary>
        public bool IsAlive(bool withChildren = true)
        {
            return Array.Exists(Systems(withChildren), s => s.playing);
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
    }
}
