using System;
using Core.GameLogic.GameObjects;
using Scripts.Core.GameLogic.Aspects.Conditions;

namespace Core.GameLogic.Aspects.Configs
{
    /// <summary>
    /// A check on a caster and a target, kept as an asset. The context form looks the two objects
    /// up by their ids and runs the object form, unless a condition needs the context itself.
    /// </summary>
    [Serializable]
    public abstract class ConditionConfig : UnionConfig, ICondition
    {
        public abstract bool GetCondition(IGameObject caster, IGameObject target);

        /// <summary>
        /// A missing id gives a null object.
        /// </summary>
        public virtual bool GetCondition(ProcessContext context, string casterId, string targetId)
        {
            return GetCondition(context.Get<IGameObject>(casterId, null), context.Get<IGameObject>(targetId, null));
        }
    }
}
