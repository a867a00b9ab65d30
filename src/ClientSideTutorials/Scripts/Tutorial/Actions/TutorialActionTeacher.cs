/*
 * When the step starts, shows a teacher message with optional voice audio, or, with ForceClear
 * set, clears the teacher text instead. The audio clip is the entry in localizedSound that matches
 * the current localization language, falling back to Sound. The Text key is passed through
 * localization. A message goes out only if there is text or audio: either as a persistent message
 * or for Duration seconds.
 */
using System.Collections.Generic;
using Tutorial.UGUI;
using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public class TutorialActionTeacher : TutorialAction
    {
        /// <summary>
        /// A serializable helper that returns the first clip matching a language, else the default
        /// clip.
        /// </summary>
        [System.Serializable]
        public class LocalizedAudioClip
        {
            [SerializeField]
            protected AudioClip defaultAudioClip;
            [SerializeField]
            protected List<LocalizedAudio> localizedAudioClips;

            public AudioClip GetAudioClipForCurrentLocale()
            {
                return GetAudioClipForLocale(SettingsCtrl.GetCurrentLocalizationLanguage());
            }

            public AudioClip GetAudioClipForLocale(SettingsCtrl.LocalizationLanguage locale)
            {
                // The first matching entry wins; later entries for the same language are never
                // reached.
                foreach (var localizedAudioClip in localizedAudioClips)
                {
                    if (localizedAudioClip.Language == locale)
                    {
                        return localizedAudioClip.AudioClip;
                    }
                }

                return defaultAudioClip;
            }
        }

        [System.Serializable]
        public struct LocalizedAudio
        {
            public SettingsCtrl.LocalizationLanguage Language;
            public AudioClip AudioClip;
        }

        public string Text = "";
        public float Duration = 5;
        public bool ForceOverride = true;
        public AudioClip Sound;
        public List<LocalizedAudio> localizedSound = new List<LocalizedAudio>();
        public bool PersistentMessage = false;
        public bool ForceClear;

        public override void StartAction()
        {
            if (ForceClear)
            {
                UGUITutorialCtrl.ClearTeacherText();
                // Returning here means a clearing step shows no new text and plays no sound.
                return;
            }

            var teacherAudio = LocalizedSoundResource();
            teacherAudio = teacherAudio != null ? teacherAudio : Sound;
            var localizedText = UI.UGUI.Localization.Get(Text, true);

            // A step with neither text nor audio leaves the teacher display untouched.
            if (!string.IsNullOrEmpty(localizedText) || teacherAudio != null)
            {
                if (PersistentMessage)
                {
                    // The persistent overload takes no duration, so Duration only matters for the
                    // timed branch.
                    UGUITutorialCtrl.AddTeacherText(localizedText, teacherAudio, ForceOverride);
                }
                else
                {
                    UGUITutorialCtrl.AddTeacherText(localizedText, Duration, teacherAudio, ForceOverride);
                }
            }
        }

        /// <summary>
        /// The lookup returns the first clip for the current language, or null so the caller can
        /// fall back to Sound.
        /// </summary>
        AudioClip LocalizedSoundResource()
        {
            foreach (var localizedAudio in localizedSound)
            {
                if (localizedAudio.Language == SettingsCtrl.GetCurrentLocalizationLanguage())
                {
                    return localizedAudio.AudioClip;
                }
            }

            return null;
        }

        /// <summary>
        /// Unity calls this on destruction; clearing the list drops this action's references to the
        /// audio clips.
        /// </summary>
        void OnDestroy()
        {
            Sound = null;
            localizedSound.Clear();
        }
    }
}
