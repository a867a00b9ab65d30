/*
 * Abstract config asset whose subclasses read a float out of a ProcessContext through Evaluate.
 */
using System;


namespace Core.GameLogic.GameObjects
{
    [Serializable]
    public abstract class ContextSiftterFloatConfig : ContextSiftterConfig, IContextSift<float>
    {
        public abstract float Evaluate(ProcessContext context);
    }
}
