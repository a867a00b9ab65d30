/*
 * Monitor asset whose default condition is that the target has been destroyed. Create wraps this
 * config in a DestroyConditionMonitor.
 */
using Core.GameLogic.GameObjects;
using Scripts.Core.GameLogic.Aspects.Conditions;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [System.Serializable]
    [SerializeConfigInfo("Монитор без кондишенов, будет проверять на смерть Target.")]
    [CreateAssetMenu(fileName = "DestroyConditionMonitorConfig", menuName = "Configs/ConditionMonitors/DestroyConditionMonitorConfig")]
    public class DestroyConditionMonitorConfig : ConditionMonitorConfig
    {
        public override bool GetDefaultCondition(IGameObject caster, IGameObject target)
        {
            // A missing target counts as not destroyed, so the default condition is false rather
            // than throwing.
            if (target == null)
                return false;
            return target.IsDestroyed;
        }
        
        public override IConditionMonitor Create(IGameObject owner)
        {
            return new DestroyConditionMonitor(this);
        }
    }
}
