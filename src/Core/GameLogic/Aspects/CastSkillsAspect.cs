/*
 * Client-side skill registry for units, user objects and projectiles. Skills are keyed by their
 * config's PlayFabId and created lazily. Each is made when server serialization or a state-change
 * RPC first names its config index. Every frame, each skill runs its client update. Two modifiers,
 * both starting at 1, are registered as synced variables and initialized from config during
 * startup. Release frees them and empties the registry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.ComplexValue;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Configures;
using Core.GameLogic.GameObjects;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.GameLogic.Aspects
{
    
    [NetworkAspectProcessor(GameObjectType.Unit, GameObjectType.UserObject, GameObjectType.Projectile)]
    public partial class CastSkillsAspect : BaseNetworkAspect, ICastSkillsAspect
    {
        #region ICastSkillsAspect        

        public ComplexFloatValue GlobalCoolDownModificator { get; } = new ComplexFloatValue(1);

        public ComplexFloatValue SkillReloadingModificator { get; } = new ComplexFloatValue(1);
        
        public Action<CastSkillProccesStage, ICastSkillProcces> OnCastSkillProccesStage { get; set; }
        public Action<ISkill, SkillState> OnSkillStateChange { get; set; }
        
        /// <summary>
        /// Only skills whose runtime type is exactly SkillConsumable are skipped, so subclasses of
        /// it are still included. The result holds only skills that report IsReady, and is empty
        /// when none do.
        /// </summary>
        public List<ISkill> GetActiveSkills(bool ignoreConsumables)
        {
            var result = new List<ISkill>();

            if (skills != null)
            {
                foreach (var skill in skills.Values)
                {
                    if (!ignoreConsumables || skill.GetType() != typeof(SkillConsumable))
                    {
                        if (skill.IsReady)
                        {
                            result.Add(skill);
                        }
                    }
                }
            }

            return result;
        }
        
        #endregion

        #region properties
        
        private CastSkillsAspectConfig Config
        {
            get { return GetConfig<CastSkillsAspectConfig>(); }
        }

        #endregion

        #region BaseAspect

        /// <summary>
        /// Only the reloading modifier is set up here; the global cooldown modifier waits for
        /// AllAspectsStarted, and both use the owner's user id.
        /// </summary>
        public override void StartAspect()
        {
            Config.ReloadingModificator.InitializeValue(SkillReloadingModificator, Owner.UserId);
        }
        

        public override void AllAspectsStarted()
        {
            currentSkill = null;
            GlobalCoolDownModificator.InitializeValue(Config.GlobalCoolDownModificator, Owner.UserId);
        }
        
        #endregion

        #region api

        /// <summary>
        /// Returns null for an id that no serialization or RPC has registered yet.
        /// </summary>
        public ISkill GetSkill(string skillId)
        {
            if (skills.ContainsKey(skillId))
            {
                return skills[skillId];
            }

            return null;
        }
        
        /// <summary>
        /// Returns null when the skill's config is of another type; the same holds for the tower
        /// cast below.
        /// </summary>
        public static SkillWithIdConfig CastToSkillConfig(ISkill skill)
        {
            return skill.Config as SkillWithIdConfig;
        }

        public static SkillForBuyingTowersConfig CastToTowerSkillConfig(ISkill skill)
        {
            return skill.Config as SkillForBuyingTowersConfig;
        }

        /// <summary>
        /// Skills are released before the dictionary is cleared, so every stored skill is reached
        /// first.
        /// </summary>
        public override void Release()
        {
            currentSkill = null;
            
            SkillReloadingModificator.Release();
            GlobalCoolDownModificator.Release();

	        skills.Release();
	        skills.Clear();
        }

        public void TryInterruptedCast(InterruptSkillType interruptSkillType)
        {
           
        }

        #endregion

      

        #region private members

        private Dictionary<string, ISkill> skills = new Dictionary<string, ISkill>();
        
        private ISkill currentSkill;
        #endregion


        public override void InitializeSerializableVariables()
        {
            AddNewVariable(SkillReloadingModificator);
            AddNewVariable(GlobalCoolDownModificator);
        }

        #region pipeline

        [UsedImplicitly]
        protected void Update()
        {
            // Iterates over a snapshot, so the dictionary may change during UpdateClient calls
            // without breaking the enumeration.
            foreach (var skill in skills.Values.ToArray())
            {
                skill.UpdateClient();
            }
        }

	    #endregion

        #region Serialization

        
        /// <summary>
        /// Wire format: one byte holding the skill count (0 to 255), then for each skill a 16-bit
        /// config index followed by that skill's own data. It is read this way on both initial and
        /// later updates.
        /// </summary>
        protected override void OnDeserializeAspect(NetworkReader reader, bool isInitialState)
        {
            byte count = reader.ReadByte();
            if (count == 0)
            {
                return;
            }
            for (int i = 0; i < count; i++)
            {
                ReadSkill(reader, isInitialState);
            }
        }




        /// <summary>
        /// Each skill consumes its own bytes, so any mismatch with the writer shifts every skill
        /// read after it.
        /// </summary>
        protected void ReadSkill(NetworkReader networkReader, bool isInitialState)
        {
            var skillConfigIndex = networkReader.ReadInt16();

            var config = SharedSingletons.ConfigsContainer.GetConfig<SkillConfig>(skillConfigIndex);

            if (!skills.ContainsKey(config.PlayFabId)) //first time
            {
                var newSkill = config.Create(Owner);
                skills.Add(config.PlayFabId, newSkill);

            }

            skills[config.PlayFabId].OnCustomDeserialize(networkReader, isInitialState);

        }

        /// <summary>
        /// Creates the skill when it is absent, so a state change can arrive before any serialized
        /// data for it; the event then receives the stored instance.
        /// </summary>
        [ClientRpc]
        protected void RpcOnSkillStateChange(short skillConfigIndex, SkillState newState)
        {
            var config = SharedSingletons.ConfigsContainer.GetConfig<SkillConfig>(skillConfigIndex);
            if (!skills.ContainsKey(config.PlayFabId))
            {
                var newSkill = config.Create(Owner);
                skills.Add(config.PlayFabId, newSkill);
            }
            skills[config.PlayFabId].SetState(newState);

            OnSkillStateChange?.Invoke(skills[config.PlayFabId], newState);
        }

        #endregion
    }
}
