using System;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;

namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Death of the owner; OnDeath gets the dead object, its killer (or null) and the corpse type.
    /// </summary>
    public interface IDeathAspect : IAspect, IReleasable
    {
        event Action<IGameObject, IGameObject, CorpseType> OnDeath;
        bool IsDead { get; }
    }
}
