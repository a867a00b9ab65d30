/*
 * Specialises the affector base on DisableAttackAffectorConfig and passes the config up through
 * the constructor; the start, dispose and update overrides have empty bodies.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.FireAspects;
using UnityEngine;
using Core.ComplexValue;

namespace Core.GameLogic.GameObjects
{
    //DisableAttack AFFECTOR
    public class DisableAttackAffector : BaseAffector<DisableAttackAffectorConfig>
    {
        private BoolModificator attackModificator;
        private BoolModificator disableSkillsModificator;
        private ICastSkillsAspect disableSkillsAspect;

        /// <summary>
        /// Only forwards the config, so the modificator fields and the skills aspect field are null
        /// after construction.
        /// </summary>
        public DisableAttackAffector(DisableAttackAffectorConfig config) : base(config)
        {
            
        }


        protected override void CustomStart()
        {
        }

        protected override void CustomDispose()
        {
        }

        protected override void CustomUpdate()
        {
            
        }
    }
}
