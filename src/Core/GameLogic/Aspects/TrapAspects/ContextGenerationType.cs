/*
 * Whether a trap's context is generated by the presser or by the trap.
 */
namespace Core.GameLogic.Aspects.TrapAspects
{
    public enum ContextGenerationType
    {
        ByPresser,
        ByTrap
    }
}
