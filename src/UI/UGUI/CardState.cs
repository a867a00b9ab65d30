/*
 * Card display states with values spaced by a hundred, from an empty back to hidden.
 */
namespace UI.UGUI
{
    public enum CardState
    {
        BackEmpty = 0,
        BackFilled = 100,
        Front = 200,
        Hided = 300
    }
}
