/*
 * Byte values of gun firing phases; no member takes the value 3.
 */
namespace Core.GameLogic.Aspects.FireAspects
{
    public enum FirePhase : byte
    {
        StartFire = 0,
        StopFire = 1,

        StartReloading = 2,
        FinishReloading = 4,

        Shoot = 5,
        StartAttack = 6,
        
        BreakReloading = 7
    }
}
