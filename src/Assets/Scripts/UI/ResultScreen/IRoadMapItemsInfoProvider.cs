/*
 * Supplies the player's initial road-map level and the unlockable items info for each level.
 */
namespace Assets.Scripts.UI.ResultScreen
{
    public interface IRoadMapItemsInfoProvider
    {
        int GetPlayerInitialLevel();
        RoadMapLevelUnlockableItemsInfo LevelUnlockableItemsInfo(int level);
    }
}
