/*
 * Sources of exclusive items; NotSetted is zero and the rest count up from one.
 */
namespace UI.UGUI
{
    public enum ExclusiveItemProvider
    {
        NotSetted = 0, 
        DailyReward,
        LegendaryRank,
        YouTube,
        MobCrush,
        Premium,
        VK
    }
}
