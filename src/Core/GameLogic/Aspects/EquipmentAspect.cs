/*
 * Base for aspects that report a unit's equipment. Subclasses supply guns, towers, reinforcements,
 * skills, consumables and clothes through the abstract getters. This class only forwards
 * Initialize to its base and offers a lazily cached default gun list built from the aspect config.
 */
using System;
using System.Collections.Generic;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Guns;
using Models;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    public abstract class EquipmentAspect : BaseNetworkAspect, IEquipmentAspect
    {
        private InGameGunModel[] defaultGuns;
        public abstract Action<GameObjects.SkillConfig> OnSkillChange { get; set; }

        public override void Release()
        {
        }

        public override void Initialize(GameObjects.IGameObject owner, AspectConfig aspectConfig)
        {
            base.Initialize(owner, aspectConfig);
        }

        public abstract InGameGunModel[] GetGuns();
        public abstract GameObjectConfig[] GetTowers();
        public abstract GameObjectConfig[] GetReinforcements();
        public abstract GameObjects.SkillConfig GetUltimate();
        public abstract GameObjects.SkillConfig[] GetCurrentSkill();
        public abstract GameObjects.SkillConfig[] GetConsumables();
        public abstract ClothesConfig[] GetClothes();
        public abstract bool ContainsSkill(string playFabSkillId);
        protected abstract List<GameObjects.SkillConfig> GetSkills();

        /// <summary>
        /// Built on the first call and reused afterwards: one gun model from DefaultGunConfig, or
        /// an empty array when the config has none. The cast throws InvalidCastException if
        /// AspectConfig does not implement IEquipmentAspectConfig.
        /// </summary>
        protected virtual InGameGunModel[] GetDefaultGuns()
        {
            if (this.defaultGuns == null)
            {
                var defaultGunConfig = ((IEquipmentAspectConfig) this.AspectConfig).DefaultGunConfig;
                this.defaultGuns = defaultGunConfig != null
                    ? new InGameGunModel[] {defaultGunConfig.CreateDefaultGameModel()}
                    : new InGameGunModel[0];
            }

            return this.defaultGuns;
        }
    }
}
