/*
 * Holds an indicator aspect and prefab pair that UIMiniMapController queues while its factory is
 * not initialized, then replays on initialization.
 */
using Assets.Scripts.UI.MiniMap.Indicators;
using Core.GameLogic.Aspects;

namespace Assets.Scripts.UI.MiniMap
{
	internal class DelayedMinimapIndicatorInfo
	{
		public IMinimapIndicatorAspect indicatorAspect;
		public UIMiniMapIndicator indicatorPrefab;

		public DelayedMinimapIndicatorInfo(IMinimapIndicatorAspect aspect, UIMiniMapIndicator prefab)
		{
			indicatorAspect = aspect;
			indicatorPrefab = prefab;
		}
	}
}
