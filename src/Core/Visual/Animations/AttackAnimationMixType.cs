namespace Core.Visual.Animations
{
    /// <summary>
    /// How the attack clips mix with the unit's other animations: on the additive layer, or on the
    /// override layer that replaces them.
    /// </summary>
    public enum AttackAnimationMixType
    {
        Additive,
        Override
    }
}
