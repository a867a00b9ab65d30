using System;
using Core.GameLogic.GameObjects;
using Scripts.Core.GameLogic.Aspects.Conditions;

namespace Core.GameLogic.Aspects.Configs
{
    /// <summary>
    /// A monitor asset: Create builds the monitor that watches for changes, and the condition it
    /// reports holds when the monitor's own default check and every listed condition hold.
    /// </summary>
    [Serializable]
    public abstract class ConditionMonitorConfig : UnionConfig, ICondition
    {
        public ConditionConfig[] Conditions = new ConditionConfig[0];

        /// <summary>
        /// The monitor reports every check, not only the ones that change the value.
        /// </summary>
        public bool ReactOnAllUpdates;

        public abstract IConditionMonitor Create(IGameObject owner);

        /// <summary>
        /// The monitor's own check, before the listed conditions; true unless a monitor overrides it.
        /// </summary>
        public virtual bool GetDefaultCondition(IGameObject caster, IGameObject target)
        {
            return true;
        }

        public bool GetCondition(IGameObject caster, IGameObject target)
        {
            if (!GetDefaultCondition(caster, target))
                return false;

            foreach (var condition in Conditions)
            {
                if (condition != null && !condition.GetCondition(caster, target))
                    return false;
            }

            return true;
        }

        public bool GetCondition(ProcessContext context, string casterId, string targetId)
        {
            if (!GetDefaultCondition(context.Get<IGameObject>(casterId, null), context.Get<IGameObject>(targetId, null)))
                return false;

            foreach (var condition in Conditions)
            {
                if (condition != null && !condition.GetCondition(context, casterId, targetId))
                    return false;
            }

            return true;
        }
    }
}
