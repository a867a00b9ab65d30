/*
 * Monitor asset holding a flag, a plain float lifetime and complex float data. Create passes this
 * config to a new LifeTimeConditionMonitor and does not use the owner.
 */
using Core.ComplexValue;
using Core.GameLogic.GameObjects;
using Scripts.Core.GameLogic.Aspects.Conditions;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "LifeTimeConditionMonitorConfig", menuName = "Configs/ConditionMonitors/LifeTimeConditionMonitorConfig")]
    public class LifeTimeConditionMonitorConfig : ConditionMonitorConfig
    {
        [SerializeField]
        public bool ValueWhenLife;
        [SerializeField]
        public float LifeTime;
        /// <summary>
        /// Created at field initialisation, so a fresh asset starts with a non-null instance.
        /// </summary>
        public ComplexFloatData LifeTimeData = new ComplexFloatData();
        
        public override IConditionMonitor Create(IGameObject owner)
        {
            return new LifeTimeConditionMonitor(this);
        }
    }
}
