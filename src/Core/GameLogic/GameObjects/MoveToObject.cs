/*
 * Ways to move to an object: toward a point or a target, a teleport, or a client-simulated
 * teleport.
 */
using System;

namespace Core.GameLogic.GameObjects
{
    [Serializable]
    public enum MoveToObject
    {
        MovableToPoint, MovableToTarget, Teleport, ClientSimulatedTeleport
    }
}
