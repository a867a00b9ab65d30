/*
 * Maps volume sliders to exposed AudioMixer parameters and stores their values in PlayerPrefs. In
 * loading mode, an instance applies every name in paramNames at Start. Otherwise it is bound to
 * its Slider: it loads paramName on enable, applies changes through OnValueChanged, and saves
 * PlayerPrefs on disable. The static fxVolume cache is read lazily from PlayerPrefs and kept in
 * step by SetValue.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class VolumeCtrl : MonoBehaviour
    {
        public const string FX_VOLUME_NAME = "fxVolume";
        public const string IN_GAME_EFFECTS_VOLUME_NAME = "mutedEffectsVolume";
        
        private Slider slider;
        public AudioMixer mixer;
        public string paramName;

        private static bool fxLoaded = false;
        private static float fxGlobalVolume = 1;

        /// <summary>
        /// Reads the stored value once, defaulting to 1, then returns the cache that SetValue keeps
        /// updated.
        /// </summary>
        public static float fxVolume
        {
            get
            {
                if (!fxLoaded)
                {
                    fxLoaded = true;
                    fxGlobalVolume = PlayerPrefs.GetFloat(FX_VOLUME_NAME, 1);
                }
                return fxGlobalVolume;
            }
        }

        public bool loadingMode;
        public string[] paramNames;

        [UsedImplicitly]
        void Start()
        {
            if (!loadingMode)
            {
                return;
            }

            foreach (var param in paramNames)
            {
                SetValue(param, PlayerPrefs.GetFloat(param, 1));
            }
        }

        [UsedImplicitly]
        void OnEnable()
        {
            if (slider == null)
            {
                slider = GetComponent<Slider>();
            }

            if (loadingMode)
            {
                return;
            }

            // Stored values default to 1, and the explicit call below pushes the loaded value to
            // the mixer on enable.
            slider.value = PlayerPrefs.GetFloat(paramName, 1);
            OnValueChanged();
        }

        void OnDisable()
        {
            if (loadingMode)
            {
                return;
            }

            PlayerPrefs.Save();
        }

        public void OnValueChanged()
        {
            SetValue(paramName, slider.value);
        }

        private void SetValue(string valueName, float value)
        {
            // Converts the linear slider value to decibels: 1 gives 0 dB, 0.5 gives about -12 dB,
            // and 0 or less is clamped to 0.001, giving -120 dB.
            mixer.SetFloat(valueName, Mathf.Log10(value <= 0 ? 0.001f : value) * 40);
            PlayerPrefs.SetFloat(valueName, value);

            if (FX_VOLUME_NAME == valueName)
            {
                // The FX value also drives the in-game effects parameter at the same level and
                // refreshes the static cache.
                mixer.SetFloat(IN_GAME_EFFECTS_VOLUME_NAME, Mathf.Log10(value <= 0 ? 0.001f : value) * 40);

                fxLoaded = true;
                fxGlobalVolume = value;
            }
        }
    }
}
