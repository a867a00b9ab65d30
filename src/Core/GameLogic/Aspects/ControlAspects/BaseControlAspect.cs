/*
 * Holds the shared input state of a control aspect (move input, fire input, fire direction) and
 * raises an event on every assignment of a property, even when the value does not change. Derived
 * classes supply the actual input subscription through SubscribeEvents and UnsubscribeEvents. The
 * synced stun flag calls these: a stun drops input, and clearing the stun restores it. Listener
 * delegates are cleared on Release, and CopyEvents carries them over when another implementation
 * takes the aspect's place.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects.GoldVisual;
using Core.GameLogic.GameObjects;
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.GameLogic.Aspects.ControlAspects
{
	public abstract class BaseControlAspect : BaseSwitchableNetworkAspect, IControlAspect, IAspect, IReleasable
	{
		bool hasMoveInput;
		bool hasFireInput;
		Vector3 fireDirection;

		protected abstract void SubscribeEvents();
		protected abstract void UnsubscribeEvents();
		public abstract void SellObject(IGameObject objectToSell);
		public abstract void ResubmitMovementDirection();
		public abstract void ResubmitMovementPosition(Vector3 position, float time, byte modeOfMovement);


		public bool HasMoveInput
		{
			get { return hasMoveInput; }
			protected set
			{
				hasMoveInput = value;
				OnChangeMoveInput?.Invoke(hasMoveInput);
			}
		}
		public Action<bool> OnChangeMoveInput { get; set; } = null;
		public Action<Vector3, float> OnChangeMovementDirection { get; set; } = null;
		public Action<Vector3, float, TransferMovementPositionType, Movable.Helpers.ModeOfMovement> OnChangeMovementPosition { get; set; } = null;

		public Vector3 fireFacingDirection
		{
			get { return fireDirection; }
			protected set
			{
				fireDirection = value;
				OnCahngeFireDirection?.Invoke(fireDirection);
			}
		}
		public bool HasFireInput
		{
			get { return hasFireInput; }
			protected set
			{
				hasFireInput = value;
				OnChangeFireInput?.Invoke(hasFireInput);
			}
		}

		public Action<Vector3> OnCahngeFireDirection { get; set; } = null;
		public Action<bool> OnChangeFireInput { get; set; } = null;

		/// <summary>
		/// Networked stun flag; InitializeSerializableVariables registers it for syncing and hooks
		/// its change handler.
		/// </summary>
		public ComplexBoolValue IsUnderStun { get; } = new ComplexBoolValue(false);

		public byte LastSelectedGunIndex { get; protected set; }

		protected bool IsTherePreparingOfGame { get { return SharedSingletons.Game.InGameTime.IsPreparingToBattle; } }

		public Action OnCastDirectionStarted { get; set; } = null;
		public Action OnCastDirectionFinished { get; set; } = null;

		/// <summary>
		/// For a user object this resolves to the unit the user controls; any other owner is its
		/// own active unit.
		/// </summary>
		protected virtual IGameObject GetActiveUnit()
		{
			if (Owner.IsUserObject())
			{
				return Owner.GetUserControlledUnit();
			}
			return Owner;
		}
		public override void Release()
		{
			IsUnderStun.Release();

			OnCahngeFireDirection = null;
			OnChangeFireInput = null;
			OnChangeMoveInput = null;
			OnChangeMovementDirection = null;
			OnChangeMovementPosition = null;
		}

		/// <summary>
		/// Only the three input events and the two movement events are carried over from the old
		/// aspect, so listeners keep working after the switch.
		/// </summary>
		public override void CopyEvents(IAspect oldRealization)
		{
			IControlAspect oldAspect = oldRealization.Cast<IControlAspect>();

			OnCahngeFireDirection = oldAspect.OnCahngeFireDirection;
			OnChangeFireInput = oldAspect.OnChangeFireInput;
			OnChangeMoveInput = oldAspect.OnChangeMoveInput;

			OnChangeMovementDirection = oldAspect.OnChangeMovementDirection;
			OnChangeMovementPosition = oldAspect.OnChangeMovementPosition;
		}

		/// <summary>
		/// AddNewVariable must run before StartAspect initializes the value, so the flag is
		/// registered and the handler is attached first.
		/// </summary>
		public override void InitializeSerializableVariables()
		{
			AddNewVariable(IsUnderStun);
			IsUnderStun.OnChangeValue += OnChangeIsUnderStun;
		}

		/// <summary>
		/// true means stunned, so input handlers are removed; false puts them back.
		/// </summary>
		private void OnChangeIsUnderStun(bool value)
		{
			if(value)
			{
				UnsubscribeEvents();
			}
			else
			{
				SubscribeEvents();
			}
		}

		public override void StartAspect()
		{
			IsUnderStun.InitializeValue(new ComplexBoolData() { BaseValue = false }, Owner.UserId);
		}
	}
}
