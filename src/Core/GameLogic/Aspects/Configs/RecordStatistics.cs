/*
 * Chooses whether statistics are collected; DoNotCollect is 0, the enum's default.
 */
namespace Core.GameLogic.Aspects.Configs
{
    public enum RecordStatistics
    {
        DoNotCollect,
        Collect
    }
}
