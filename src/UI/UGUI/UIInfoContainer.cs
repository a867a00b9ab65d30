using System;
using Core.GameLogic.Configures;
using Core.GameLogic.Guns;
using UnityEngine;

namespace UI.UGUI
{
    /// <summary>
    /// Interface data set up in the scene and read statically: sprites by name (e.g. quest
    /// pictures by quest id) and the configs the upgrade descriptions compute their values from.
    /// </summary>
    public class UIInfoContainer : MonoBehaviour
    {
        [Serializable]
        public struct CharacterEnergyConfig
        {
            public string characterId;
            public SkillEnergyConfig energyConfig;
        }

        [Serializable]
        public class UpgradesInfo
        {
            public GunProjectileDamageModuleConfig DamageModuleConfig;
            public CharacterEnergyConfig[] energyConfigs = new CharacterEnergyConfig[0];

            /// <summary>
            /// Null when the character has no entry.
            /// </summary>
            public SkillEnergyConfig GetEnergyConfig(string characterId)
            {
                foreach (var entry in energyConfigs)
                {
                    if (entry.characterId == characterId)
                    {
                        return entry.energyConfig;
                    }
                }
                return null;
            }
        }

        [SerializeField] private Sprite[] sprites = new Sprite[0];
        [SerializeField] private UpgradesInfo upgradesHandlerInfo = new UpgradesInfo();

        private static UIInfoContainer instance;

        public static UpgradesInfo UpgradesHandlerInfo => instance != null ? instance.upgradesHandlerInfo : null;

        /// <summary>
        /// Null when no sprite has the name.
        /// </summary>
        public static Sprite GetSpriteByName(string spriteName)
        {
            if (instance == null)
            {
                return null;
            }
            foreach (var sprite in instance.sprites)
            {
                if (sprite != null && sprite.name == spriteName)
                {
                    return sprite;
                }
            }
            return null;
        }

        private void Awake()
        {
            instance = this;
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
