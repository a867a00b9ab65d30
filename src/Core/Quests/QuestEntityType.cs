namespace Core.Quests
{
    /// <summary>
    /// What a game object counts as for the quests' progress; its quest element config lists them.
    /// </summary>
    public enum QuestEntityType : byte
    {
    }
}
