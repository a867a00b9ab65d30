/*
 * Movable network aspect with its own serializer that also exposes a default speed.
 */
using UnityHelpers.NetworkExtension;

namespace Core.GameLogic.GameObjects
{
    public interface IMovableExtensionAspect : Aspects.IMovableAspect, INetworkAspect, ISerializer
    {
        float DefaultSpeed { get; }
    }
}
