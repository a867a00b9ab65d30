/*
 * Config asset whose Create builds a new RegularConditionMonitor from this config on each call.
 * The owner argument is not passed to the monitor.
 */
using System;
using Core.GameLogic.GameObjects;
using Scripts.Core.GameLogic.Aspects.Conditions;

namespace Core.GameLogic.Aspects.Configs
{
    [Serializable]
    [SerializeConfigInfo("Монитор обновляет своё состояние каждый кадр.")]
    [UnityEngine.CreateAssetMenu(fileName = "RegularConditionMonitorConfig", menuName = "Configs/ConditionMonitors/RegularConditionMonitorConfig", order = 1)]
    public class RegularConditionMonitorConfig : ConditionMonitorConfig
    {
        public override IConditionMonitor Create(IGameObject owner)
        {
            return new RegularConditionMonitor(this);
        }
    }
}
