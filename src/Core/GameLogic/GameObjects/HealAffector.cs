/*
 * Specialises the affector base on HealAffectorConfig and passes the config up through the
 * constructor; its lifecycle overrides have empty bodies, and Debug in this file resolves to
 * UnityEngine's.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.CollidableObjects;
using Core.Groups;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Core.GameLogic.GameObjects
{
    //HEAL AFFECTOR
    public class HealAffector : BaseAffector<HealAffectorConfig>
    {
        private IHealthAspect healthAspect;
        private float healingCurrentTime;
        /// <summary>
        /// These public get-only values are created with the instance, so outside code reads and
        /// changes the same objects for the affector's whole life.
        /// </summary>
        public ComplexFloatValue HealTimeValue { get; } = new ComplexFloatValue(1, true, null);
        public ComplexFloatValue HealValue { get; } = new ComplexFloatValue(1, true, null);

        public HealAffector(HealAffectorConfig config) : base(config)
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
