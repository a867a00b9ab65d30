using System.Collections.Generic;
using UI.UGUI;
using UnityEngine;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Plays interface sounds at the effects volume, one audio source per channel, so a commentator
    /// line and an interface ping can sound at once. The controller object is made on first use
    /// and kept across scenes.
    /// </summary>
    public class GuiSoundsController : MonoBehaviour
    {
        public enum Chanel
        {
            Main,
            SpeechCommentator
        }

        private static GuiSoundsController instance;

        private readonly Dictionary<Chanel, AudioSource> sources = new Dictionary<Chanel, AudioSource>();

        /// <summary>
        /// A looped clip replaces whatever the channel plays. Otherwise the clip plays once; with
        /// interrupt the channel's current sound is stopped first, without it the clip sounds over
        /// it.
        /// </summary>
        public static void PlayClip(AudioClip clip, Chanel chanel, bool loop = false, bool interrupt = true)
        {
            if (clip == null)
            {
                return;
            }

            if (instance == null)
            {
                var controllerObject = new GameObject("GuiSoundsController");
                DontDestroyOnLoad(controllerObject);
                instance = controllerObject.AddComponent<GuiSoundsController>();
            }

            instance.Play(clip, chanel, loop, interrupt);
        }

        private void Play(AudioClip clip, Chanel chanel, bool loop, bool interrupt)
        {
            var source = GetSource(chanel);

            if (loop)
            {
                source.clip = clip;
                source.loop = true;
                source.Play();
                return;
            }

            if (interrupt)
            {
                source.Stop();
            }

            source.PlayOneShot(clip, VolumeCtrl.fxVolume);
        }

        private AudioSource GetSource(Chanel chanel)
        {
            AudioSource source;
            if (!sources.TryGetValue(chanel, out source) || source == null)
            {
                source = gameObject.AddComponent<AudioSource>();
                sources[chanel] = source;
            }

            return source;
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }
    }
}
