/*
 * Corpse aspect config holding default corpse settings, a list of settings per corpse type,
 * pre-morph particles and options, and a camera move effect. CorpseSettingsByType chooses which
 * settings apply.
 */
using Core.Configs;
using Core.GameLogic.GameObjects;
using Core.Visual;
using Core.Visual.Particles;
using System;
using UnityEngine;
using CameraMoveEffectConfig = Core.Visual.CameraMoveEffectConfig;

namespace Core.GameLogic.Aspects.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "CorpseAspect",
        menuName = "Configs/AspectConfigs/VisualAspectConfigs/CorpseAspect", order = 1)]
    public class CorpseAspectConfig : AspectConfigBase<ICorpseAspect, CorpseAspect>
    {
        [SerializeField] public CorpseSettingsType DefaultSettings;

        [SerializeField] public CorpseSettingsType[] CorpseSettingsType;

        [SerializeField] public OffsetedParticleObject[] ParticlesObjectsOnPreMorph;

        [SerializeField] public CorpseOptions CorpseOptionsOnPreMorph;

        [SerializeField] public CameraMoveEffectConfig CameraMoveEffect;

        /// <summary>
        /// Linear search. A non-Default type returns the settings of the first entry with that
        /// type, so the earlier of two duplicates wins. Default, a null or empty list, or no match
        /// all fall back to DefaultSettings, even when the list has its own Default entry.
        /// </summary>
        public CorpseSettings CorpseSettingsByType(CorpseType corpseType)
        {
            if (!corpseType.Equals(CorpseType.Default)
                && CorpseSettingsType != null
                && CorpseSettingsType.Length > 0)
                foreach (var item in CorpseSettingsType)
                {
                    if (item.CorpseType.Equals(corpseType))
                        return item.CorpseSettings;
                }
            
            return DefaultSettings.CorpseSettings;
        }
    }
}
