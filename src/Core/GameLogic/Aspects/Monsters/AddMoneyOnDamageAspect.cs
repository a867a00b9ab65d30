/*
 * Shows a configured gold amount on a single client through the owner's gold visual aspect. The
 * amount comes from AddMoneyOnDamageAspectConfig each time it is needed.
 */
using Core.GameLogic.Aspects.GoldVisual;
using Core.GameLogic.Configs;
using Core.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.GameLogic.Aspects.Monsters
{
	[NetworkAspectProcessor(GameObjectType.Unit, GameObjectType.Tower)]
	public class AddMoneyOnDamageAspect : BaseNetworkAspect, IMoneyAdderOnDamage
	{
		AddMoneyOnDamageAspectConfig Config
		{
			get
			{
				return GetConfig<AddMoneyOnDamageAspectConfig>();
			}
		}

		public override void Release()
		{
		}

		/// <summary>
		/// TargetRpc runs only on the client of the given connection. It logs and stops if the
		/// owner lacks a gold visual aspect.
		/// </summary>
		[TargetRpc]
		public void TargetSyncMoney(NetworkConnection target)
		{
			if (Owner.GetActiveAspect<IGoldVisualAspect>() == null)
			{
				Debug.LogError("Can't find gold visual aspect on monster + " + Owner.gameObject.name + "!!!");
				return;
			}
			Owner.GetActiveAspect<IGoldVisualAspect>().ShowGold(Config.MoneysCount);
		}
	}
}
