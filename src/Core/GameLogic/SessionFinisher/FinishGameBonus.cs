/*
 * A value type for one end-of-game reward. It records the bonus kind, the experience and token
 * amounts, and a Received flag. It reports its received state by passing itself to a static
 * container. The Is* properties each compare BonusType with one enum value.
 */
namespace Core.GameLogic.SessionFinisher
{
    public struct FinishGameBonus
    {
        public FinishGameBonusType BonusType;

        public int Experience;

        public int FightTokens;

        public int VictoryTokens;

        public bool Received;

        public bool IsAdvertisementBonus => BonusType == FinishGameBonusType.AdvertisementBonus;

        public bool IsBestPlayerBonus => BonusType == FinishGameBonusType.BestPlayerBonus;

        public bool IsWinMatchBonus => BonusType == FinishGameBonusType.WinMatchBonus;

        public bool IsMatchBonus => BonusType == FinishGameBonusType.MatchBonus;

        public void SubmitIsReceived()
        {
            FinishGameBonusesContainer.SetIsReceived(this);
        }
    }
}
