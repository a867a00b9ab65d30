/*
 * Shows a teacher message with optional voice audio in a tutorial step. The text is treated as a
 * localization key. The clip is the first localizedSound entry matching the current language, or
 * else the plain sound field, and useSound false removes audio altogether. The message goes to
 * NGUITutorialCtrl either as persistent or with a display duration. A forceClear step only clears
 * the current teacher text and ignores the rest.
 */
using System.Collections.Generic;
using UnityEngine;
using UI.UGUI;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public class TutorialAction_Teacher : TutorialAction
    {
        /// <summary>
        /// Standalone locale-to-clip helper; returns null when sound is off, the first clip whose
        /// language matches, or else the default clip.
        /// </summary>
        [System.Serializable]
        public class LocalizedAudioClip
        {
            [SerializeField]
            bool useSound = true;

            [SerializeField]
            protected AudioClip defaultAudioClip;

            [SerializeField]
            protected List<LocalizedAudio> localizedAudioClips;

            /// <summary>
            /// Uses the language currently selected in SettingsCtrl.
            /// </summary>
            public AudioClip GetAudioClipForCurrentLocale()
            {
                return GetAudioClipForLocale(SettingsCtrl.GetCurrentLocalizationLanguage());
            }

            public AudioClip GetAudioClipForLocale(SettingsCtrl.LocalizationLanguage locale)
            {
                if (!useSound)
                    return null;

                // The first matching entry wins, so duplicate languages after it are never used.
                foreach (var localized in localizedAudioClips)
                {
                    if (localized.language == locale)
                    {
                        return localized.audioClip;
                    }
                }

                return defaultAudioClip;
            }
        }

        public string text = "";
        public AudioClip sound;

        /// <summary>
        /// Display time passed to AddTeacherText for non-persistent messages; ignored when
        /// persistentMessage is set.
        /// </summary>
        public float duration = 5f;
        public bool persistentMessage;
        public bool foreceOverride = true;
        public bool forceClear;

        [SerializeField]
        bool useSound = true;

        [System.Serializable]
        public struct LocalizedAudio
        {
            public SettingsCtrl.LocalizationLanguage language;
            public AudioClip audioClip;
        }

        public List<LocalizedAudio> localizedSound = new List<LocalizedAudio>();

        /// <summary>
        /// Drops the clip references when the component is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            sound = null;
            localizedSound.Clear();
        }

        public override void StartAction()
        {
            // Clearing returns at once, so text and sound settings on the same step are not shown.
            if (forceClear)
            {
                NGUITutorialCtrl.ClearTeacherText();
                return;
            }

            AudioClip soundToPlay = LocalizedSoundResource();
            // Falls back to the unlocalized sound when no entry matches the current language.
            soundToPlay = soundToPlay != null ? soundToPlay : sound;

            string textToShow = Localization.Get(text, true);

            // This also covers the fallback clip, which LocalizedSoundResource alone would not
            // suppress.
            if (!useSound)
            {
                soundToPlay = null;
            }

            // A step shows nothing only when there is neither text nor sound; text with no audio,
            // or audio with empty text, still goes through.
            if (!string.IsNullOrEmpty(textToShow) || soundToPlay != null)
            {
                // For example, with persistentMessage false and duration at its default of 5, the
                // text is queued for 5 with the chosen clip; with it true, no duration is passed.
                if (persistentMessage)
                {
                    NGUITutorialCtrl.AddTeacherText(textToShow, soundToPlay, foreceOverride);
                }
                else
                {
                    NGUITutorialCtrl.AddTeacherText(textToShow, duration, soundToPlay, foreceOverride);
                }
            }
        }

        /// <summary>
        /// Returns the first localizedSound clip whose language equals the current one, or null
        /// when none matches or sound is off.
        /// </summary>
        private AudioClip LocalizedSoundResource()
        {
            if (!useSound)
                return null;

            foreach (LocalizedAudio laud in localizedSound)
            {
                if (laud.language == SettingsCtrl.GetCurrentLocalizationLanguage())
                {
                    return laud.audioClip;
                }
            }

            return null;
        }
    }
}
