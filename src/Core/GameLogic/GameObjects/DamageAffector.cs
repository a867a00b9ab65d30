/*
 * Specialises the affector base on DamageAffectorConfig. When started, it asks its owner's active
 * blood visual aspect to show each configured blood effect against the caster; update and dispose
 * do nothing.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.BloodVisualAspect;
using UnityEngine;
using Core.ComplexValue;
using Core.GameLogic.Aspects.FireAspects;
using Core.Groups;

namespace Core.GameLogic.GameObjects
{
    //DMG AFFECTOR
    public class DamageAffector : BaseAffector<DamageAffectorConfig>
    {
        private IHealthAspect healthAspect;
        private float damageCurrentTime;
        private IGameObject owner;

        /// <summary>
        /// The owner given here is the object whose blood aspect CustomStart looks up.
        /// </summary>
        public DamageAffector(DamageAffectorConfig config, IGameObject owner) : base(config)
        {
            this.owner = owner;
        }


        protected override void CustomStart()
        {
            // A missing config, blood list or caster skips every effect. A missing owner or blood
            // aspect makes each call a silent no-op because of the null-conditional chain.
            if (Config?.BloodConfig != null && Caster!= null)
            {
                foreach (Aspects.BloodVisualAspect.BloodConfig bloodConfig in Config.BloodConfig)
                {
                    owner?.GetActiveAspect<IBloodVisualAspect>()?.ShowBlood(bloodConfig, Caster);
                }
            }
        }

        protected override void CustomDispose()
        {
           
        }

        protected override void CustomUpdate()
        {
            
        }
    }
}
