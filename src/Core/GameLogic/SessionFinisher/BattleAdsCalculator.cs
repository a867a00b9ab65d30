/*
 * Declares an empty class in this namespace; it holds no state and does nothing.
 */
namespace Core.GameLogic.SessionFinisher
{
    public class BattleAdsCalculator
    {
    }
}
