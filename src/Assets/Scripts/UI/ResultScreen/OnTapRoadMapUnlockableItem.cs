/*
 * Callback signature that receives the RoadMapUnlockableItem that was tapped.
 */
namespace Assets.Scripts.UI.ResultScreen
{
    public delegate void OnTapUnlockableItem(RoadMapUnlockableItem item);
}
