// Stand-in for the Unity engine: audio clips, sources and the listener. Sources keep their settings and know what they are playing and until when; no sound is made.
using System;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        private float m_Length;

        /// <summary>The clip's duration in seconds (set where the clip is made).</summary>
        public float length
        {
            get { return m_Length; }
            set { m_Length = value; }
        }
    }

    public class AudioBehaviour : Behaviour
    {
    }

    public class AudioListener : AudioBehaviour
    {
        /// <summary>The master volume of everything heard, 0 to 1.</summary>
        public static float volume { get; set; } = 1f;
    }

    /// <summary>
    /// A sound source. A clip plays from Play (or PlayOneShot) until its length has passed in unscaled
    /// time, and at least through the frame it started in; a looping clip plays until Stop.
    /// </summary>
    public class AudioSource : AudioBehaviour
    {
        private AudioClip m_Clip;
        private bool m_Loop;
        private float m_SpatialBlend;
        private float m_Volume = 1f;
        private AudioMixerGroup m_OutputAudioMixerGroup;
        [NonSerialized] private bool loopPlaying;
        [NonSerialized] private float playingUntil = float.NegativeInfinity;
        [NonSerialized] private int startedInFrame = -1;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        /// <summary>The source's own volume, 0 to 1.</summary>
        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        /// <summary>0 for a flat (2D) sound, 1 for a fully positioned (3D) one.</summary>
        public float spatialBlend
        {
            get { return m_SpatialBlend; }
            set { m_SpatialBlend = Mathf.Clamp01(value); }
        }

        public AudioMixerGroup outputAudioMixerGroup
        {
            get { return m_OutputAudioMixerGroup; }
            set { m_OutputAudioMixerGroup = value; }
        }

        public bool isPlaying
        {
            get { return loopPlaying || Time.unscaledTime < playingUntil || Time.frameCount == startedInFrame; }
        }

        /// <summary>Plays the clip from its start (a looping clip until Stop).</summary>
        public void Play()
        {
            if (!CanPlay() || m_Clip == null)
            {
                return;
            }

            loopPlaying = m_Loop;
            playingUntil = Time.unscaledTime + m_Clip.length;
            startedInFrame = Time.frameCount;
        }

        /// <summary>Plays the clip once, over whatever else the source plays.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null)
            {
                Debug.LogError("PlayOneShot was called with a null AudioClip.");
                return;
            }

            if (!CanPlay())
            {
                return;
            }

            playingUntil = Math.Max(playingUntil, Time.unscaledTime + clip.length);
            startedInFrame = Time.frameCount;
        }

        /// <summary>Stops everything that the source plays.</summary>
        public void Stop()
        {
            loopPlaying = false;
            playingUntil = float.NegativeInfinity;
            startedInFrame = -1;
        }

        private bool CanPlay()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return false;
            }

            return true;
        }

        // A source that is disabled, or whose object is deactivated, stops.
        private void OnDisable()
        {
            Stop();
        }
    }
}
