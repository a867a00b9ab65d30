/*
 * Asset config for the user respawn control aspect, which also computes the money price of an
 * early respawn.
 */
using UnityEngine;
using Core.GameLogic.Aspects.Configs;

namespace Core.GameLogic.Aspects
{
	[CreateAssetMenu(fileName = "UserUnitRespawnControl", menuName = "Configs/AspectConfigs/RespawnControls/UserUnitRespawnControl")]
	[System.Serializable]
	public class UserUnitRespawnControlConfig : AspectConfigBase<IUnitRespawnControlAspect, UserUnitRespawnControlAspect>
	{
		public int CalculateRespawnCost(float timeToRespawn, int respawnPeriod, int periodCost, float timeToAdditionalRespawnPriceCoefficient, float additionalTimePriceCoefficient)
		{
			float allPeriods = 0f;
			int price = 0;

			// Charges one period cost for each period until the remaining time is exceeded. For 25
			// seconds with period 10 and cost 5, the checks at 0, 10 and 20 pass, giving 15; a
			// negative remaining time gives 0. The result is then scaled by elapsed game-time
			// multiples: at 130 with threshold 60 that is 2, so coefficient 0.5 gives 30.
			while (allPeriods <= timeToRespawn)
			{
				allPeriods += respawnPeriod;
				price += periodCost;
			}

			int addCoefficient = (int)(SharedSingletons.Game.InGameTime.TotalGameTime / timeToAdditionalRespawnPriceCoefficient);

			return (int)(price * (1 + additionalTimePriceCoefficient * addCoefficient));
		}
	}
}
