/*
 * Abstract config asset whose subclasses pick an IGameObject out of a ProcessContext through
 * Evaluate.
 */
using System;


namespace Core.GameLogic.GameObjects
{
    [Serializable]
    public abstract class ContextSiftterIGameObjectConfig : ContextSiftterConfig, IContextSift<IGameObject>
    {
        public abstract IGameObject Evaluate(ProcessContext context);
    }
}
