/*
 * Exposes an object's interface type and its concrete type for a config.
 */
using System;

namespace Core.GameLogic.Aspects.Configs
{
    public interface IGetType
    {
        Type ObjectInterfaceType { get; }
        Type ObjectType { get; }
    }
}
