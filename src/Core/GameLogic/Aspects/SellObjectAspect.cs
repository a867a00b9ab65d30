/*
 * Lets a player sell their own unit or tower. When the object is hit, and selling is allowed and
 * the local user owns it, the build-area node mesh is hidden and a sell dialog opens with a price
 * taken from the synced buy price. Confirming the sale asks the owner's control aspect to sell the
 * object. StartAspect subscribes to hits and initializes the price, and Release undoes both.
 */
using System;
using Core.ComplexValue;
using Core.GameLogic.Aspects.BuildableObjects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using JetBrains.Annotations;
using UnityEngine.Networking;
using UnityHelpers.NetworkExtension;
using ISerializer = UnityHelpers.NetworkExtension.ISerializer;

namespace Core.GameLogic.Aspects
{
	[NetworkAspectProcessor(GameObjectType.Unit, GameObjectType.Tower)]
	public class SellObjectAspect:
		BaseNetworkAspect, ISellableAspect
	{
		public ComplexFloatValue BuyPrice { get; } = new ComplexFloatValue(999);
		private SellObjectAspectConfig Config => this.GetConfig<SellObjectAspectConfig>();

		public Action OnSold
		{
			get;
			set;
		}

		public bool IsSold { get; private set; }

		public override void StartAspect()
		{
			IsSold = false;
			SharedSingletons.Game.GameObjectHitter.SubscribeToHit(Owner, OnHitMe);
			BuyPrice.InitializeValue(Config.BuyPrice, Owner.UserId);
		}

		public override void Release()
		{
			BuyPrice.Release();

			SharedSingletons.Game.GameObjectHitter.UnsubscribeToHit(Owner, OnHitMe);
		}
		
		public override void InitializeSerializableVariables()
		{
			AddNewVariable(BuyPrice);
		}

		private void OnHitMe()
		{
			var localUser = SharedSingletons.Game.InGameUsers.LocalUser?.UserObject;
			// Only the owning player's client reacts to the hit, so hits seen by other clients do
			// nothing.
			if (!Config.IsAbleToSell || localUser == null || !localUser.UserId.Equals(Owner.UserId))
				return;

			BuildableAreasController.ShowNodesMesh(false);

			// The offered price is truncated toward zero: a buy price of 101 with a coefficient of
			// 0.5 offers 50.
			Client.UiManager.SellObjectManager.Show(
				Owner,
				(int)(BuyPrice.CurrentValue * Config.SellСoefficient),
				OnSellAction);
		}

		private void OnSellAction()
		{
			Owner?.GetUserObject()?.GetActiveAspect<Core.GameLogic.Aspects.ControlAspects.IControlAspect>()?.SellObject(Owner);
		}
	}
}
