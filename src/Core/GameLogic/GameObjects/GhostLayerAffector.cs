/*
 * Affector driven by GhostLayerAffectorConfig; the constructor only hands the config to
 * BaseAffector, and the start, update and dispose hooks add no steps of their own.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects;

namespace Core.GameLogic.GameObjects
{
	public class GhostLayerAffector : BaseAffector<GhostLayerAffectorConfig>
	{
		private BoolModificator increaseModificatorMovementGhost;
		public GhostLayerAffector(GhostLayerAffectorConfig config) : base(config)
		{
		}

		protected override void CustomStart()
		{
		}

		protected override void CustomUpdate()
		{
		}

		protected override void CustomDispose()
		{
		}
	}
}
