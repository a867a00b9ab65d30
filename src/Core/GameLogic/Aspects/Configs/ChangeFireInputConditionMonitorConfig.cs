using System;
using Core.GameLogic.GameObjects;
using Scripts.Core.GameLogic.Aspects.Conditions;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    /// <summary>
    /// Monitor asset for ChangeFireInputConditionMonitor: the condition is re-checked when the target's fire input changes.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "ChangeFireInputConditionMonitorConfig", menuName = "Configs/ConditionMonitors/ChangeFireInputConditionMonitorConfig")]
    public class ChangeFireInputConditionMonitorConfig : ConditionMonitorConfig
    {
        public override IConditionMonitor Create(IGameObject owner)
        {
            return new ChangeFireInputConditionMonitor(this);
        }
    }
}
