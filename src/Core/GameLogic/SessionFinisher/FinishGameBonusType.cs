namespace Core.GameLogic.SessionFinisher
{
    /// <summary>
    /// What a finish game bonus is given for.
    /// </summary>
    public enum FinishGameBonusType
    {
        MatchBonus,
        WinMatchBonus,
        BestPlayerBonus,
        FirstMatchBonus,
        FriendMatchBonus,
        PremiumBonus,
        AdvertisementBonus
    }
}
