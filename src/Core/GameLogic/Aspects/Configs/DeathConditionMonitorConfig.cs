using System;
using Core.GameLogic.GameObjects;
using Scripts.Core.GameLogic.Aspects.Conditions;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    /// <summary>
    /// Monitor asset for DeathConditionMonitor: the condition is re-checked when the target dies.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "DeathConditionMonitorConfig", menuName = "Configs/ConditionMonitors/DeathConditionMonitorConfig")]
    public class DeathConditionMonitorConfig : ConditionMonitorConfig
    {
        public override IConditionMonitor Create(IGameObject owner)
        {
            return new DeathConditionMonitor(this);
        }
    }
}
