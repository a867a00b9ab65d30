/*
 * Configures SoundEffectAspect with clips for enter, process, death and sale events, layer names,
 * and extra clips keyed by string id. AudioClipInfoWithId is the serializable entry type for that
 * keyed list.
 */
using System.Collections.Generic;
using Core.Sounds;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "SoundEffectAspectConfig", menuName = "Configs/AspectConfigs/SoundEffects/SoundEffectAspectConfig")]
    [System.Serializable]
    public class SoundEffectAspectConfig : AspectConfigBase<ISoundEffectAspect, SoundEffectAspect>
    {
        [Header("Events:")]
        public AudioClipInfo AudioOnEnter;
        public ProccesAudioClipInfo AudioOnProccess;
        public AudioClipInfo AudioOnDeath;
        public AudioClipInfo AudioOnSold;

        [Header("Optional:")]
        [Space]
        [Tooltip(
            "Sub-Слой, в котором звуки будут воспроизводиться. Например: Если LayerName = 'Monster', то итоговый слой будет: Effects.Monster. ")]
        public string SubLayerName;

        /// <summary>
        /// Stored separately from SubLayerName, which the tooltip above describes.
        /// </summary>
        public string LayerName;

        /// <summary>
        /// Starts as an empty list rather than null.
        /// </summary>
        [SerializeField] 
        public List<AudioClipInfoWithId> CustomAudioEffects = new List<AudioClipInfoWithId>();
    }

    /// <summary>
    /// Pairs a string Id with a clip, and the class is Serializable so lists of it can be edited in
    /// the inspector.
    /// </summary>
    [System.Serializable]
    public class AudioClipInfoWithId
    {
        public string Id;
        public AudioClipInfo Clip;
    }
}
