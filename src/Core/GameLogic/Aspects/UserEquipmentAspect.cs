/*
 * Answers equipment queries for a user-owned unit, reading the current equipment of the in-game
 * user found by the owner's UserId. When that lookup yields nothing, getters log an error and
 * return empty arrays, or default guns in GetGuns. The equipped skill list is snapshotted in
 * Initialize; afterwards only RpcChangeSkill changes it, swapping one entry and notifying
 * OnSkillChange and the user UI, along with network deserialization. Release drops both cached
 * lists so the next Initialize rebuilds them.
 */
using System;
using System.Collections.Generic;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Configures;
using Core.GameLogic.GameObjects;
using Models;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.GameLogic.Aspects
{
    [NetworkAspectProcessor(GameObjectType.Unit, GameObjectType.UserObject)]
    public class UserEquipmentAspect : EquipmentAspect
    {
        private List<string> availeablesSkills;
        private List<SkillConfig> currentSkillConfig;

        private UserEquipmentAspectConfig Config => this.GetConfig<UserEquipmentAspectConfig>();

        public override Action<SkillConfig> OnSkillChange { get; set; }

        public override void AllAspectsStarted()
        {
        }

        public override void Initialize(GameObjects.IGameObject owner, AspectConfig aspectConfig)
        {
            base.Initialize(owner, aspectConfig);

            this.currentSkillConfig = null;
            // Snapshot of the abilities at this moment; GetCurrentSkill and the swap methods rely
            // on it being non-null, so they need Initialize to have run and Release not yet.
            this.currentSkillConfig = this.GetSkills();
        }

        /// <summary>
        /// Only the user model is checked here; the guns come from its current equipment.
        /// </summary>
        public override InGameGunModel[] GetGuns()
        {
            if (GetInGameUserModel() == null)
            {
                Debug.LogError("Cant GET user info!!!");
                return GetDefaultGuns();
            }

            return this.GetUserGuns();
        }

        public override GameObjectConfig[] GetTowers()
        {
            var inGameUserEquipmentModel = this.GetUserEquipment();
            if (inGameUserEquipmentModel == null)
            {
                Debug.LogError("Can't get user towers!!!");
                return new GameObjectConfig[]
                {
                };
            }

            return inGameUserEquipmentModel.Towers;
        }

        public override GameObjectConfig[] GetReinforcements()
        {
            var inGameUserEquipmentModel = this.GetUserEquipment();
            if (inGameUserEquipmentModel == null)
            {
                Debug.LogError("Can't get user reinforcements!!!");
                return new GameObjectConfig[]
                {
                };
            }

            return inGameUserEquipmentModel.Reinforcements;
        }

        public override SkillConfig GetUltimate()
        {
            return this.Config.UltimateSkillConfig;
        }

        /// <summary>
        /// Returns a new array on each call, so callers cannot change the internal list through it.
        /// </summary>
        public override SkillConfig[] GetCurrentSkill()
        {
            return this.currentSkillConfig.ToArray();
        }

        public override SkillConfig[] GetConsumables()
        {
            var inGameUserEquipmentModel = this.GetUserEquipment();

            if (inGameUserEquipmentModel == null)
            {
                Debug.LogError("Can't get user consumables!!!");
                return new SkillConfig[]
                {
                };
            }


            // One entry per consumable, resolved from its ItemId through the shared configs
            // container, in the same order.
            var returnedSkills = new SkillConfig[inGameUserEquipmentModel.Consumables.Length];
            for (var index = 0; index < inGameUserEquipmentModel.Consumables.Length; index++)
            {
                returnedSkills[index] =
                    SharedSingletons.ConfigsContainer.GetConfig<SkillConfig>(
                        inGameUserEquipmentModel.Consumables[index].ItemId);
            }

            return returnedSkills;
        }

        public override ClothesConfig[] GetClothes()
        {
            var userModel = this.GetUserEquipment();

            if (userModel == null)
            {
                Debug.LogError("Can't get user clothes!!!");
                return new ClothesConfig[]
                {
                };
            }

            return userModel.Clothes;
        }

        /// <summary>
        /// The id list is built on first use and cached until Release: ability PlayFabIds,
        /// consumable ItemIds, plus BuyReinforcement and BuyTower when any reinforcement or tower
        /// is equipped. For abilities [A] and one tower it holds {A, BuyTower}. If equipment is
        /// missing on the first call, the empty list stays cached and later calls return false.
        /// </summary>
        public override bool ContainsSkill(string playFabSkillId)
        {
            if (this.availeablesSkills == null)
            {
                this.availeablesSkills = new List<string>();

                var equipment = this.GetUserEquipment();
                if (equipment == null)
                {
                    Debug.LogError("Player equipment are null!");
                    return false;
                }

                for (var index = 0; index < equipment.Abilities.Length; index++)
                {
                    this.availeablesSkills.Add(equipment.Abilities[index].PlayFabId);
                }

                for (var index = 0; index < equipment.Consumables.Length; index++)
                {
                    this.availeablesSkills.Add(equipment.Consumables[index].ItemId);
                }

                if (equipment.Reinforcements.Length > 0)
                {
                    this.availeablesSkills.Add("BuyReinforcement");
                }

                if (equipment.Towers.Length > 0)
                {
                    this.availeablesSkills.Add("BuyTower");
                }
            }

            return this.availeablesSkills.Contains(playFabSkillId);
        }

        /// <summary>
        /// Clearing the caches makes ContainsSkill and the skill list rebuild from the equipment
        /// after the next Initialize.
        /// </summary>
        public override void Release()
        {
            base.Release();
            this.availeablesSkills = null;
            this.currentSkillConfig = null;
        }

        protected override List<SkillConfig> GetSkills()
        {
            var inGameUserEquipmentModel = this.GetUserEquipment();
            if (inGameUserEquipmentModel == null)
            {
                Debug.LogError("Can't get user skills!!!");
                return new List<SkillConfig>();
            }

            var configs = new List<SkillConfig>();
            foreach (var abilitie in inGameUserEquipmentModel.Abilities)
            {
                configs.Add(abilitie);
            }

            return configs;
        }

        private InGameUserEquipmentModel GetUserEquipment()
        {
            return this.GetInGameUserModel()?.GetCurrentEquipment();
        }

        /// <summary>
        /// Null when the owner's UserId has no entry in InGameUsers; every equipment getter depends
        /// on this lookup.
        /// </summary>
        private InGameUserModel GetInGameUserModel()
        {
            return SharedSingletons.Game.InGameUsers.Get(this.Owner.UserId)?.InGameUserModel;
        }

        private InGameGunModel[] GetUserGuns()
        {
            return this.GetUserEquipment().Guns;
        }

        /// <summary>
        /// Replaces oldSkillConfig in place when found. The event and UI refresh fire even when it
        /// is absent, but nothing happens if the list was never built.
        /// </summary>
        private void AddCurrentSkill(SkillConfig oldSkillConfig, SkillConfig newSkillConfig)
        {
            if (this.currentSkillConfig == null)
            {
                return;
            }

            int index = this.currentSkillConfig.IndexOf(oldSkillConfig);
            if (index != -1)
            {
                this.currentSkillConfig[index] = newSkillConfig;
            }

            this.OnSkillChange?.Invoke(newSkillConfig);

            var userAspect = Owner.GetUserObject()?.GetActiveAspect<IUserUIAspect>();
            userAspect?.ForceUpdateEquipUi();
        }

        private void ChangeSkill(SkillConfig fromSkill, SkillConfig newSkill)
        {
            this.AddCurrentSkill(fromSkill, newSkill);
        }

        /// <summary>
        /// Skills arrive as short config ids and are resolved locally before the swap.
        /// </summary>
        [ClientRpc]
        public void RpcChangeSkill(short fromSkill, short newSkill)
        {
            var fromSkillConfig = SharedSingletons.ConfigsContainer.GetConfig<SkillConfig>(fromSkill);
            var newSkillConfig = SharedSingletons.ConfigsContainer.GetConfig<SkillConfig>(newSkill);
            this.ChangeSkill(fromSkillConfig, newSkillConfig);
        }

        /// <summary>
        /// Reads a count byte, then that many short config ids. Each id not already present
        /// overwrites the slot at its position; ids past the list's end are still read, keeping the
        /// stream in step, but are ignored. For example, list [A,B,C] with ids [A,D] keeps A and
        /// sets slot 1, giving [A,D,C].
        /// </summary>
        protected override void OnDeserializeAspect(NetworkReader reader, bool isInitialState)
        {
            var skillsCount = reader.ReadByte();
            if (skillsCount == 0)
            {
                return;
            }

            for (var index = 0; index < skillsCount; index++)
            {
                short fromSkill = reader.ReadInt16();
                var config = SharedSingletons.ConfigsContainer.GetConfig<SkillConfig>(fromSkill);
                if (!this.currentSkillConfig.Contains(config))
                {
                    int indexSkill = index;
                    if (indexSkill < this.currentSkillConfig.Count)
                    {
                        this.currentSkillConfig[indexSkill] = config;
                    }
                }
            }
        }
    }
}
