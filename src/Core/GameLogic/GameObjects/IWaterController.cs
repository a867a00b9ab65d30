namespace Core.GameLogic.GameObjects
{
    /// <summary>
    /// The match's water counter (see CollectedWaterController).
    /// </summary>
    public interface IWaterController
    {
    }
}
