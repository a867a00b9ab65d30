/*
 * Callback signature that receives the new level when a road-map level-up is reached.
 */
namespace Assets.Scripts.UI.ResultScreen
{
    public delegate void OnRoadMapLevelUpAchieved(int newLevel);
}
