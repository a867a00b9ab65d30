/*
 * Returns this aspect's AddWaterLossModificatorAspectConfig through GetConfig on each call;
 * Release here has nothing to free.
 */
using Core.GameLogic.Configs;
using Core.GameLogic.Behaviours;

namespace Core.GameLogic.Aspects.Monsters
{
	/// <summary>
	/// Hands out its water-loss config.
	/// </summary>
	public partial class AddWaterLossModificatorAspect: BaseMonsterAspect, IWaterLossModificator
	{
		public override void Release()
		{
		}

		public AddWaterLossModificatorAspectConfig GetWaterLossConfig()
		{
			return GetConfig<AddWaterLossModificatorAspectConfig>();
		}
	}
}
