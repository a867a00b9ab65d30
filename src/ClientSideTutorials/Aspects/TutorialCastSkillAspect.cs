/*
 * Casts tutorial skills on the client. CastTutorialSkill spawns a boomerang or grenade through
 * TutorialControlHandler, then SkillCommonPart spends rage on the owner's TutorialRageAspect,
 * creates the skill from its config, sets it to Casting and notifies OnSkillStateChange. For
 * grenades, IsThrowGrenade stays true from the cast until a nested timed callback clears it.
 * Deserialization reads nothing, and the skill queries return null.
 */
using System.Collections.Generic;
using ClientSideTutorials.Scripts.Tutorial.Elements;
using Core;
using Core.ComplexValue;
using Core.Configs;
using Core.GameLogic;
using Core.GameLogic.Aspects;
using Core.GameLogic.Configures;
using Core.GameLogic.GameObjects;
using UnityEngine.Networking;
using UnityHelpers.NetworkExtension;


namespace ClientSideTutorials.Aspects
{
    public class TutorialCastSkillAspect : BaseAspect, ICastSkillsAspect
    {
        public ComplexFloatValue SkillReloadingModificator { get; }
        public ComplexFloatValue GlobalCoolDownModificator { get; }

        /// <summary>
        /// Cache filled on the first read of RageAspect.
        /// </summary>
        private ClientSideTutorials.Aspects.TutorialRageAspect rageAspect;

        public override void Release()
        {
        }

        public void OnDeserialize(NetworkReader networkReader, bool isInitialState)
        {
        }

        public ISkill GetSkill(string skillId)
        {
            return null;
        }

        public System.Action<ISkill, SkillState> OnSkillStateChange { get; set; }
        
        private ClientSideTutorials.Aspects.TutorialRageAspect RageAspect
        {
            get
            {
                if (rageAspect != null)
                    return rageAspect;
 
                // Explicit cast: if the active IRageAspect is another type this throws
                // InvalidCastException; a null result is stored but not seen as cached, so the
                // next access looks it up again.
                return rageAspect = (ClientSideTutorials.Aspects.TutorialRageAspect) Owner.GetActiveAspect<IRageAspect>();
            }
        }

        public System.Action<CastSkillProccesStage, ICastSkillProcces> OnCastSkillProccesStage { get; set; }

        /// <summary>
        /// Set true when a grenade cast starts and cleared by the delayed callback; Boomerang casts
        /// never touch it.
        /// </summary>
        public bool IsThrowGrenade { get; private set; }

        public void CastTutorialSkill(TutorialSkillsTypes skillType)
        {
            // Only the three listed types do anything; any other value spends no rage and creates
            // no skill.
            switch (skillType)
            {
                case TutorialSkillsTypes.Boomerang:

                    TutorialControlHandler.Instance.SpawnBoomerang();
                    SkillCommonPart("ability_tutor_instant_skill");
                    
                    break;
                
                case TutorialSkillsTypes.FlameGrenade:

                    IsThrowGrenade = true;
                    
                    // The spawn sits in a callback with a 0.45 offset, while SkillCommonPart below
                    // runs at once, so rage is deducted and the skill created before the spawn
                    // call runs.
                    SharedSingletons.CoroutinesController.StartSimpleTimeOffsetCoroutine(() =>
                    {
                        // The clearing callback is only scheduled once the outer one runs, so its
                        // 1 offset counts from the spawn, about 0.45 + 1 = 1.45 after the cast.
                        SharedSingletons.CoroutinesController.StartSimpleTimeOffsetCoroutine(() =>
                        {
                            IsThrowGrenade = false;
                            
                        }, 1f);
                        
                        TutorialControlHandler.Instance.SpawnFlameGrenade(); 
                        
                    }, 0.45f);

                    SkillCommonPart("ability_tutor_skill");
                    break;
                
                case TutorialSkillsTypes.StunGrenade:
                    
                    IsThrowGrenade = true;
                    
                    // Same timing as the flame grenade; only the spawned object differs.
                    SharedSingletons.CoroutinesController.StartSimpleTimeOffsetCoroutine(() =>
                    {
                        SharedSingletons.CoroutinesController.StartSimpleTimeOffsetCoroutine(() =>
                        {
                            IsThrowGrenade = false;
                            
                        }, 1f);
                        
                        TutorialControlHandler.Instance.SpawnStunGrenade(); 
                        
                    }, 0.45f);

                    SkillCommonPart("ability_tutor_skill");
                    break;
            }
        }

        private void SkillCommonPart(string abilityId)
        {
            // Every tutorial cast costs 30 rage, whichever ability id is passed.
            RageAspect.AddRage(-30);
            
            var skill = SharedSingletons.ConfigsContainer.GetConfig<SkillConfig>(abilityId).Create(Owner);
            
            skill.SetState(SkillState.Casting);
            
            // Listeners get the new skill paired with SkillState.CoolDown, not the Casting state
            // just set on it.
            OnSkillStateChange?.Invoke(skill, SkillState.CoolDown);
        }

        /// <summary>
        /// Returns null rather than an empty list, whatever ignoreConsumables is.
        /// </summary>
        public List<ISkill> GetActiveSkills(bool ignoreConsumables)
        {
            return null;
        }
    }
}
