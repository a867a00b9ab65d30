/*
 * Decides whether the caster currently has a target by running the targeting search of a chosen
 * skill. The skill's targeting config supplies the search rules and range, and the caster's facing
 * comes from its face-direction aspect or, lacking one, its transform. A reusable range value is
 * initialised for each call from the config and the caster's id, read for the search, then
 * released.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Behaviours;
using Core.GameLogic.GameObjects;
using Core.TargetingSystem;
using UnityEngine;
using UnityEngine.Serialization;

namespace Core.GameLogic.Aspects.Configs
{
    [System.Serializable]
    [SerializeConfigInfo("Проверяет есть ли таргет в данный момент у кастера")]
    [CreateAssetMenu(fileName = "CheckTargetInTargetingConditionConfig", menuName = "Configs/Condition/CheckTargetInTargetingConditionConfig")]
    public class CheckTargetInTargetingConditionConfig : ConditionConfig
    {
        [SerializeFieldName("skillConfig", "конфиг скила который проверяем у кастера")]
        [SerializeField]
        public SkillConfig SkillConfig;


        public override bool GetCondition(IGameObject caster, IGameObject target)
        {
            // Without a skill or its targeting config there is nothing to search with, so the
            // condition fails early.
            if (SkillConfig == null || SkillConfig.TargetingConfig == null)
                return false;

            IFaceDirectionAspect aspect = caster?.GetActiveAspect<IFaceDirectionAspect>();
            Vector3 faceDirection = Vector3.zero;
            // For a null or destroyed caster the direction stays zero and range is not
            // initialised, so the search runs with whatever value range already holds.
            if (caster != null && !caster.IsDestroyed)
            {
                faceDirection = aspect != null ? aspect.FaceDirection : caster.transform.forward;
                range.InitializeValue(SkillConfig.TargetingConfig.SearchRange, caster.UserId);
            }
            
            AimingTarget finalTarget = TargetingExtensions.FindTarget(SkillConfig.TargetingConfig, caster, faceDirection, range.CurrentValue);
            IGameObject targetceil = finalTarget?.Target;
            range.Release();
            if (targetceil == null)
                return false;
            return true;
        }

        private ComplexFloatValue range = new ComplexFloatValue(1);
    }
}
