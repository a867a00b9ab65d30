/*
 * Affector bound to GivesVisibleAffectorConfig; its config goes to BaseAffector and its start,
 * update and dispose hooks contribute no work.
 */
namespace Core.GameLogic.GameObjects
{
	public class GivesVisibleAffector : BaseAffector<GivesVisibleAffectorConfig>
	{
		public GivesVisibleAffector(GivesVisibleAffectorConfig config) : base(config)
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
