/*
 * Variants of the insufficient-funds window: details or money.
 */
namespace UI.UGUI
{
    public enum InsufficientFundsWindowType
    {
        Details,
        Money,
    }
}
