/*
 * Where a particle spawns: inside the object or on the ground.
 */
namespace Core.GameLogic.Aspects
{
    public enum SpawnParticleType
    {
        InObject = 0,
        OnGround = 1
    }
}
