/*
 * A condition monitor that turns true when the caster's sellable aspect reports it is sold,
 * together with the config asset that creates it. StartMonitoring caches the caster's active
 * ISellableAspect and subscribes to OnSold. Each sale calls the base UpdateCondition.
 * StopMonitioring unsubscribes from the cached aspect.
 */
using System;
using Core.GameLogic.GameObjects;
using Scripts.Core.GameLogic.Aspects.Conditions;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    public class SellableItemConditionMonitor : ConditionMonitor<SellableItemConditionMonitorConfig>
    {
        private ISellableAspect sellableAspect;

        /// <summary>
        /// False whenever no sellable aspect was cached, including before StartMonitoring has run.
        /// </summary>
        public override bool GetCondition()
        {
            if (sellableAspect == null)
                return false;

            return sellableAspect.IsSold;
        }

        protected override void StartMonitoring()
        {
            // Looked up once, so an aspect that becomes active later is not seen.
            sellableAspect = this.Caster.GetActiveAspect<ISellableAspect>();
            if (sellableAspect != null)
            {
                sellableAspect.OnSold += OnSold;
            }
        }

        /// <summary>
        /// Uses the cached reference so that it unsubscribes from the same aspect it subscribed to.
        /// </summary>
        protected override void StopMonitioring()
        {
            if (sellableAspect != null)
            {
                sellableAspect.OnSold -= OnSold;
            }
        }

        private void OnSold()
        {
            this.UpdateCondition();
        }
        
        public SellableItemConditionMonitor(SellableItemConditionMonitorConfig config) : base(config)
        {
        }
    }
    [UnityEngine.CreateAssetMenu(fileName = "SellableItemConditionMonitorConfig", menuName = "Configs/ConditionMonitors/SellableItemConditionMonitorConfig")]
    [Serializable]
    public class SellableItemConditionMonitorConfig : ConditionMonitorConfig
    {
        public override IConditionMonitor Create(IGameObject owner)
        {
            return new SellableItemConditionMonitor(this);
        }
    }
}
