/*
 * Specialises the affector base on FlyAffectorConfig; the constructor passes the config up, and
 * the lifecycle overrides have empty bodies.
 */
using Core.GameLogic.Aspects.FireAspects;
using Core.ComplexValue;
namespace Core.GameLogic.GameObjects
{
	//FLY AFFECTOR
	public class FlyAffector : BaseAffector<FlyAffectorConfig>
	{
		private BoolModificator modifier;

		public FlyAffector(FlyAffectorConfig config) : base(config)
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
