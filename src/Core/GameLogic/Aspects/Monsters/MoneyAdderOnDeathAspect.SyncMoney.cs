/*
 * On networked units and towers, lets the server send one client a gold amount to display through
 * the owner's gold visual aspect; Release does nothing.
 */
namespace Core.GameLogic.Aspects.Monsters
{
	using Core.GameLogic.Aspects.GoldVisual;
	using Core.GameLogic.Behaviours;
	using Core.GameLogic.GameObjects;
	using UnityEngine;
	using UnityEngine.Networking;

	[NetworkAspectProcessor(GameObjectType.Unit, GameObjectType.Tower)]
	public partial class MoneyAdderOnDeathAspect : 
		BaseMonsterAspect, IMoneyAdderOnDeath
	{
		public override void Release()
		{
		}

		/// <summary>
		/// As a TargetRpc, this runs on the client behind the target connection, not on the server.
		/// </summary>
		[TargetRpc]
		public void TargetSyncMoney(NetworkConnection target, int moneysCount)
		{
			// With no active gold visual aspect, it logs an error and shows nothing.
			if (Owner.GetActiveAspect<IGoldVisualAspect>() == null) 
			{
				Debug.LogError("Can't find gold visual aspect on monster + " 
					+ Owner.gameObject.name + "!!!");
				return;
			}

			Owner.GetActiveAspect<IGoldVisualAspect>().ShowGold(moneysCount);
		}
	}
}
