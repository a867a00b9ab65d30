/*
 * Per-asset values for AddMoneyOnDamageAspect; MoneysCount is the amount TargetSyncMoney passes to
 * ShowGold.
 */
using Core.GameLogic.Aspects.Configs;
using System;
using UnityEngine;

namespace Core.GameLogic.Aspects.Monsters
{
	[Serializable]
	[CreateAssetMenu(fileName = "AddMoneyOnDamageAspectConfig", menuName = "Configs/AspectConfigs/MonstersConfigs/AddMoneyOnDamageAspectConfig")]
	public class AddMoneyOnDamageAspectConfig : AspectConfigBase<IMoneyAdderOnDamage, AddMoneyOnDamageAspect>
	{
		public int MoneysCount;
		public float NecessaryDamage;
	}
}
