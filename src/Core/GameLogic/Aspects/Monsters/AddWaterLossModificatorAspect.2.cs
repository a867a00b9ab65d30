using Core.GameLogic.Configs;
using Core.GameLogic.Behaviours;

namespace Core.GameLogic.Aspects.Monsters
{
	/// <summary>
	/// Not a network aspect. It only hands out its water-loss config.
	/// </summary>
	public class AddWaterLossModificatorAspect: BaseAspect, IWaterLossModificator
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
