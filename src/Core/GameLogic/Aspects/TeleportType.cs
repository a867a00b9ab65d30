/*
 * Cause of a teleport: a skill, a bug, or client simulation.
 */
namespace Core.GameLogic.Aspects
{
    public enum TeleportType
    {
        BySkill,
        ByBug,
        ByClientSimulation
    }
}
