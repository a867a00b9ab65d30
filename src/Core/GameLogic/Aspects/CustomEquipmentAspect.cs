/*
 * Supplies equipment from the aspect config: guns, towers, reinforcements, ultimate, consumables
 * and clothes are read from it directly, while skills are copied into a per-instance list at
 * initialization. Clients change that list through RpcChangeSkill, which swaps one skill and
 * refreshes the equipment UI, and through OnDeserializeAspect, which overwrites slots from
 * received ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using Models;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Аспект кастомного снаряжения
    /// </summary>
    [NetworkAspectProcessor(GameObjectType.Unit, GameObjectType.Tower, GameObjectType.UserObject)]
    public class CustomEquipmentAspect : EquipmentAspect
    {
        private CustomEquipmentAspectConfig Config => GetConfig<CustomEquipmentAspectConfig>();
        /// <summary>
        /// Built by the first GetGuns call that finds gun configs, then returned as the same array
        /// on later calls.
        /// </summary>
        private InGameGunModel[] cachedGuns;
        private List<SkillConfig> currentSkillConfig;

        public override Action<SkillConfig> OnSkillChange { get; set; }

        public override void AllAspectsStarted()
        {
        }

        /// <summary>
        /// Инициализация аспекта
        /// </summary>
        public override void Initialize(IGameObject owner, AspectConfig aspectConfig)
        {
            base.Initialize(owner, aspectConfig);
            currentSkillConfig = new List<SkillConfig>();
            // GetSkills builds a new list with ToList, so later slot replacements change this
            // instance's list and not the config's Skills array.
            currentSkillConfig = GetSkills();
        }

        /// <summary>
        /// Дать оружия
        /// </summary>
        public override InGameGunModel[] GetGuns()
        {
            // With no configured guns the defaults are returned on every call and nothing is
            // cached.
            if (Config.GunsConfigs == null || Config.GunsConfigs.Length == 0)
                return GetDefaultGuns();

            if (cachedGuns == null)
            {
                var cachedDefaultGuns = GetDefaultGuns();
                // Default guns come first and configured guns after: with 2 defaults and 3 configs
                // the array has 5 entries, indices 0–1 defaults and 2–4 models made by
                // CreateDefaultGameModel.
                cachedGuns = new InGameGunModel[Config.GunsConfigs.Length + cachedDefaultGuns.Length];

                int index = 0;
                for (int i = 0; i < cachedDefaultGuns.Length; i++)
                {
                    cachedGuns[i] = cachedDefaultGuns[i];
                    index++;
                }

                for (int i = 0; i < Config.GunsConfigs.Length; i++)
                {
                    cachedGuns[index] = Config.GunsConfigs[i].CreateDefaultGameModel();
                    index++;
                }
            }

            return cachedGuns;
        }

        /// <summary>
        /// Дать башни
        /// </summary>
        public override GameObjectConfig[] GetTowers() => Config.Towers;

        /// <summary>
        /// Дать подкрепления
        /// </summary>
        public override GameObjectConfig[] GetReinforcements() => Config.Reinforcements;

        /// <summary>
        /// Дать ульту
        /// </summary>
        public override SkillConfig GetUltimate() => Config.Ultimate;

        /// <summary>
        /// Returns a copy, so callers cannot change the current list through it.
        /// </summary>
        public override SkillConfig[] GetCurrentSkill() => currentSkillConfig.ToArray();

        /// <summary>
        /// Дать расходники
        /// </summary>
        public override SkillConfig[] GetConsumables() => Config.Consumables;

        /// <summary>
        /// Дать одежду
        /// </summary>
        public override ClothesConfig[] GetClothes() => Config.Clothes;

        public override void Release()
        {
            base.Release();
            currentSkillConfig = null;
        }

        /// <summary>
        /// Содержит скилл или нет
        /// </summary>
        public override bool ContainsSkill(string playFabSkillId)
        {
            // Reports any skill id as contained.
            return true;
        }

        /// <summary>
        /// Дать скиллы
        /// </summary>
        protected override List<SkillConfig> GetSkills() => Config.Skills.ToList();

        /// <summary>
        /// Добавить скилл в текущий
        /// </summary>
        private void AddCurrentSkill(SkillConfig oldSkillConfig, SkillConfig newSkillConfig)
        {
            if(currentSkillConfig == null)
                return;
            
            // IndexOf finds only the first match; if the old skill is absent the list stays
            // unchanged, but the event and UI refresh below still run.
            var index = currentSkillConfig.IndexOf(oldSkillConfig);
            if (index != -1)
                currentSkillConfig[index] = newSkillConfig;
            
            OnSkillChange?.Invoke(newSkillConfig);

            // The refresh happens only when the owner has a user object with an active
            // IUserUIAspect.
            var userUIAspect = Owner.GetUserObject()?.GetActiveAspect<IUserUIAspect>();
            if (userUIAspect != null)
                userUIAspect.ForceUpdateEquipUi();
        }

        /// <summary>
        /// Сменить скилл
        /// </summary>
        private void ChangeSkill(SkillConfig fromSkill, SkillConfig newSkill)
        {
            AddCurrentSkill(fromSkill, newSkill);
        }

        [ClientRpc]
        public void RpcChangeSkill(short skillId, short newSkillId)
        {
            var skill = SharedSingletons.ConfigsContainer.GetConfig<SkillConfig>(skillId);
            var newSkill = SharedSingletons.ConfigsContainer.GetConfig<SkillConfig>(newSkillId);
            ChangeSkill(skill, newSkill);
        }

        protected override void OnDeserializeAspect(NetworkReader reader, bool isInitialState)
        {
            // The payload is a byte count followed by that many 16-bit skill ids; every id is read
            // even when skipped, so the reader stays aligned.
            var skillSize = (int)reader.ReadByte();
            if (skillSize == 0)
                return;

            for (int i = 0; i < skillSize; i++)
            {
                var skillId = (short)reader.ReadInt16();
                var skill = SharedSingletons.ConfigsContainer.GetConfig<SkillConfig>(skillId);
                // A received skill replaces slot i only if it is not already listed and i is
                // within the list: current [A,B] with received [A,C,D] gives [A,C], since A is
                // present and D has no slot.
                if (!currentSkillConfig.Contains(skill))
                {
                    var index = i;
                    if (index < currentSkillConfig.Count)
                        currentSkillConfig[index] = skill;
                }
            }
        }
    }
}
