/*
 * Monitor asset with no settings of its own. Create returns a new HealthConditionMonitor built
 * around this config and does not use the owner.
 */
using Core.GameLogic.GameObjects;
using Scripts.Core.GameLogic.Aspects.Conditions;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "HealthConditionMonitorConfig", menuName = "Configs/ConditionMonitors/HealthConditionMonitorConfig", order = 1)]
    public class HealthConditionMonitorConfig : ConditionMonitorConfig
    {
        public override IConditionMonitor Create(IGameObject owner)
        {
            return new HealthConditionMonitor(this);
        }
    }
}
