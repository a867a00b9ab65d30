using System.Collections.Generic;
using Core.Configs.TargetingSystem;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using Core.GameLogic.Perks;
using Models;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    /// <summary>
    /// A gun: its clip, reload time, fire angle, how it deals damage and finds targets, its looks
    /// and the perks it takes. Prototype is the id of the gun it is a variant of (its own id when
    /// empty).
    /// </summary>
    [System.Serializable]
    [CreateAssetMenu(fileName = "GunConfig", menuName = "Configs/GunsConfigs/GunConfig")]
    public class GunConfig : UnionConfig, IPlayfabIdConfig
    {
        [SerializeField]
        private string playFabId;

        [SerializeField]
        private string prototype;

        public string PlayFabId => playFabId;

        public string Prototype => string.IsNullOrEmpty(prototype) ? playFabId : prototype;

        public int ClipSize = 10;

        /// <summary>
        /// Seconds a full reload takes.
        /// </summary>
        public float ReloadTime = 1f;

        /// <summary>
        /// Widest angle in degrees between the facing and a target the gun fires at.
        /// </summary>
        public float FireAngle = 30f;

        public bool CanShowWeaponRange = true;

        public GunDamageModuleConfig DamageModuleConfig;

        /// <summary>
        /// Null for a gun with plain bullets.
        /// </summary>
        public UnionConfig AmmoModuleConfig;

        public TargetingConfig TargetingConfig;

        public GunVisualConfig GunVisualConfig;

        public List<BaseGunPerkConfig> GunPerks = new List<BaseGunPerkConfig>();

        /// <summary>
        /// Damage of one shot before modifiers; 0 without a damage module.
        /// </summary>
        public float Damage => DamageModuleConfig != null ? DamageModuleConfig.Damage.BaseValue : 0f;

        /// <summary>
        /// The first skin of this gun among the equipped clothes, else the default skin.
        /// </summary>
        public GunSkinConfig GetSkin(ClothesConfig[] clothes)
        {
            if (clothes != null && GunVisualConfig?.Skins != null)
            {
                foreach (var clothesItem in clothes)
                {
                    foreach (var skin in GunVisualConfig.Skins)
                    {
                        if (skin != null && skin == clothesItem)
                            return skin;
                    }
                }
            }

            return GunVisualConfig?.DefaultSkin;
        }

        /// <summary>
        /// The gun without perks.
        /// </summary>
        public InGameGunModel CreateDefaultGameModel()
        {
            return new InGameGunModel(this, new BaseGunPerkConfig[0]);
        }

        public IGun Create(IGameObject owner, InGameGunModel gunModel)
        {
            return new Gun(owner, gunModel);
        }
    }
}
