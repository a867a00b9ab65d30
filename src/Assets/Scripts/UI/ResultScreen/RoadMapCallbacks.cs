/*
 * Callback signature that receives the road-map line part whose animation finished.
 */
namespace Assets.Scripts.UI.ResultScreen
{
    public delegate void OnRoadMapLinePartAnimationFinished(RoadMapLinePartHandler finishedLinePart);
}
