namespace SolleTia.BackEnd.Chests
{
    /// <summary>
    /// What a chest token is granted for: the match's best player, or a won match. Each has its
    /// own drop chance in the player's drop info.
    /// </summary>
    public enum ChestDropType
    {
        BestPlayer,
        WinMatch
    }
}
