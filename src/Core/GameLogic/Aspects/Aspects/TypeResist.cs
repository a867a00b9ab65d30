/*
 * Lists the three kinds a resist can be of, valued 0 to 2.
 */
namespace Core.GameLogic.Aspects.Aspects
{
    public enum TypeResist
    {
        AffectorConfig = 0,
        OnBeforeDamage = 1,
        Diminution = 2
    }
}
