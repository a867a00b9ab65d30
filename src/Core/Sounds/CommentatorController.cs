using Core.SoundSystems;
using UnityEngine;

namespace Core.Sounds
{
    /// <summary>
    /// Speaks the commentator's phrases one at a time: a phrase asked for while another is
    /// speaking is dropped, a forced one plays at once.
    /// </summary>
    public class CommentatorController
    {
        private readonly CommentatorConfig config;
        private readonly SoundEffectsFactory soundFactory;

        private float speakingUntil = float.NegativeInfinity;

        public CommentatorController(CommentatorConfig config, SoundEffectsFactory soundFactory)
        {
            this.config = config ?? new CommentatorConfig();
            this.soundFactory = soundFactory;
        }

        public bool IsSpeaking => Time.unscaledTime < speakingUntil;

        /// <summary>
        /// Null when the config has no phrase of that type.
        /// </summary>
        public CommentatorConfig.CommentaryElement GetCommentaryElement(CommentaryType type)
        {
            foreach (var element in config.Elements)
            {
                if (element != null && element.Type == type)
                    return element;
            }

            return null;
        }

        public void PlayPhrase(CommentatorConfig.CommentaryElement element, float volume)
        {
            if (element == null || IsSpeaking)
                return;

            Speak(element.GetRandomClip(), volume);
        }

        public void ForcePlayAudioFile(AudioClip clip, float volume)
        {
            Speak(clip, volume);
        }

        public void PlayMissedUnit(bool isMine)
        {
            PlayPhrase(isMine ? config.OwnUnitMissed : config.EnemyUnitMissed, 1f);
        }

        private void Speak(AudioClip clip, float volume)
        {
            if (clip == null)
                return;

            soundFactory.PlayOneShot(clip, null, volume, config.Layer);
            speakingUntil = Time.unscaledTime + clip.length;
        }
    }
}
