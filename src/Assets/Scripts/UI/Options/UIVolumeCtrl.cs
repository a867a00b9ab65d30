/*
 * Drives AudioMixer parameters from sliders and keeps their values in PlayerPrefs. An instance in
 * loading mode only reapplies the saved values of all listed parameters at Start. Any other
 * instance loads its single parameter into the slider when enabled, applies each change and saves
 * prefs when disabled. The fx volume is also cached statically so it can be read without an
 * instance.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Options
{
    public class UIVolumeCtrl : MonoBehaviour
    {
        public const string FX_VOLUME_NAME = "fxVolume";
        public const string IN_GAME_EFFECTS_VOLUME_NAME = "mutedEffectsVolume";
        private static bool fxLoaded = false;
        private static float fxGlobalVolume = 1f;
        /// <summary>
        /// Reads PlayerPrefs on first access, with a default of 1, and then returns the cache,
        /// which SetValue keeps current.
        /// </summary>
        public static float fxVolume {
            get {
                if (!fxLoaded) {
                    fxLoaded = true;
                    fxGlobalVolume = PlayerPrefs.GetFloat(FX_VOLUME_NAME, 1f);
                }
                return fxGlobalVolume;
            }
        }

        public AudioMixer mixer;
        public string paramName;
        [SerializeField]
        private Slider slider;
        public bool loadingMode;
        public string[] paramNames;

        void Start() {
            if (loadingMode) {
                foreach (var item in paramNames) {
                    SetValue(item, PlayerPrefs.GetFloat(item, 1f));
                }
            }
        }

        void OnEnable() {
            if (loadingMode)
                return;
            slider.value = PlayerPrefs.GetFloat(paramName, 1f);

            // Pushes the loaded value to the mixer at once.
            OnValueChanged();
        }

        void OnDisable() {
            if (loadingMode)
                return;
            PlayerPrefs.Save();
        }

        public void OnValueChanged() {
            SetValue(paramName, slider.value);
        }

        void SetValue(string valueName, float value) {
            // Converts the linear value to decibels as 40·log10(v), with values at or below 0
            // clamped to 0.001: 1 gives 0 dB, 0.5 about -12 dB and 0 gives -120 dB.
            mixer.SetFloat(valueName, Mathf.Log10(value <= 0f ? 0.001f : value) * 40);
            PlayerPrefs.SetFloat(valueName, value);
            // The fx parameter is also mirrored onto the in-game effects parameter and the static
            // cache.
            if (FX_VOLUME_NAME == valueName) {
                mixer.SetFloat(IN_GAME_EFFECTS_VOLUME_NAME, Mathf.Log10(value <= 0f ? 0.001f : value) * 40);
                fxLoaded = true;
                fxGlobalVolume = value;
            }
        }
    }
}
