using System;
using Core.GameLogic.GameObjects;
using Scripts.Core.GameLogic.Aspects.Conditions;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    /// <summary>
    /// Monitor asset for ChangeMoveInputConditionMonitor: the condition is re-checked when the target's move input changes.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "ChangeMoveInputConditionMonitorConfig", menuName = "Configs/ConditionMonitors/ChangeMoveInputConditionMonitorConfig")]
    public class ChangeMoveInputConditionMonitorConfig : ConditionMonitorConfig
    {
        public override IConditionMonitor Create(IGameObject owner)
        {
            return new ChangeMoveInputConditionMonitor(this);
        }
    }
}
