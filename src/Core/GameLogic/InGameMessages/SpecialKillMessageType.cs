namespace Core.GameLogic.InGameMessages
{
    /// <summary>
    /// A kill streak announced to everyone. Sent as one byte, so append only.
    /// </summary>
    public enum SpecialKillMessageType : byte
    {
        DoubleKill,
        Unstoppable
    }
}
