namespace Core.GameLogic.AI
{
    /// <summary>
    /// What an AI state does; skill configs are grouped by it.
    /// </summary>
    public enum StateLogic
    {
        Attack
    }
}
