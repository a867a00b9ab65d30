/*
 * Movement module kinds valued in tens, and whether movement goes to a point or to a target.
 */
namespace Core.GameLogic.Aspects
{
    public enum MovementModuleType
    {
        BaseMovement = 0,
        MovementWithClientPrediction = 10,
        NavMeshMovement = 20
    }

    public enum MovableType
    {
        ToPoint,
        ToTarget
    }
}
