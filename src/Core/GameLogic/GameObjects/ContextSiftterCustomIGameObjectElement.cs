/*
 * Abstract config asset that, given a ProcessContext, yields a GameObjectConfig; subclasses supply
 * Evaluate, which fulfils IContextSift for that type.
 */
using System;
using Core.GameLogic.GameObjects;
using Core.GameLogic.Aspects.Configs;


namespace Core.GameLogic.GameObjects
{
    [Serializable]
    public abstract class ContextSiftterCustomIGameObjectElement : ContextSiftterConfig, IContextSift<GameObjectConfig>
    {

        public abstract GameObjectConfig Evaluate(ProcessContext context);

    }
}
