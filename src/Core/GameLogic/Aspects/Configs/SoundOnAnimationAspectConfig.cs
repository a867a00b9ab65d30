/*
 * Configures SoundOnAnimationAspect with a footstep clip, clips keyed by event name, a sub-layer
 * and a minimum footstep timeout.
 */
using Core.Sounds;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "SoundOnAnimationAspectConfig", menuName = "Configs/AspectConfigs/SoundEffects/SoundOnAnimationAspectConfig")]
    [System.Serializable]
    public class SoundOnAnimationAspectConfig : AspectConfigBase<ISoundOnAnimationAspect, SoundOnAnimationAspect>
    {
        /// <summary>
        /// This constant is the initial value of MinFootstepTimeout below.
        /// </summary>
        private const float DEFAULT_FOOTSTEP_TIMEOUT = 0.1f;

        public AudioClipInfo OnFootsteps;

        [Header("Other Events")]
        public EventAudioClipInfo[] OnOtherEvents;

        [Header("Optional:")]
        [Space]
        [Tooltip("Sub-Слой, в котором звуки будут воспроизводиться. Например: Если LayerName = 'Monster', то итоговый слой будет: Effects.Monster. ")]
        public string SubLayerName;

        /// <summary>
        /// Range limits the inspector slider to 0 to 2, and the value starts at 0.1.
        /// </summary>
        [Header("Footstep Events")]
        [Range(0, 2)]
        public float MinFootstepTimeout = DEFAULT_FOOTSTEP_TIMEOUT;
        

        /// <summary>
        /// Links a string EventKey to the clip for that event.
        /// </summary>
        [System.Serializable]
        public class EventAudioClipInfo
        {
            public string EventKey;
            public AudioClipInfo OnEvent;
        }
    }
}
