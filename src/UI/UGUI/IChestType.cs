namespace UI.UGUI
{
    /// <summary>
    /// Something that stands for one kind of chest.
    /// </summary>
    public interface IChestType
    {
        ChestType ChestType { get; }
    }
}
