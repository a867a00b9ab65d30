/*
 * Whether a projectile flies to a set destination or follows a target.
 */
namespace Core.GameLogic.Guns
{
    public enum ProjectileFlightType
    {
        SetDestination = 0,
        SetTarget = 1
    }
}
