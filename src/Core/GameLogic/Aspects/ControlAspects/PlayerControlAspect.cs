/*
 * Wires the local user's input to network commands and keeps it attached only while the owner
 * belongs to this user. StartAspect routes the base class's input events to the command senders,
 * then subscribes or unsubscribes the joysticks, slot buttons and tower buying to match
 * BelongsToUser, and repeats that on every ownership change; Release undoes it all. Joystick
 * callbacks set the base class's input state or raise OnChangeMovementDirection. Each CallCmd
 * method writes its arguments in a fixed order and sends them on channel 0 under its own command
 * id.
 */
using Core.GameLogic.GameObjects;
using Core.UI.SlotsElements;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.GameLogic.Aspects.ControlAspects
{
	/// <summary>
	/// The local player's control: the movement and attack joysticks of the battle UI drive the
	/// input state and its events; the input (movement, firing, the ability buttons), selling,
	/// buying reinforcements (their buttons) and towers (dropped on a buildable area) go to the
	/// server as commands.
	/// </summary>
	[NetworkAspectProcessor(GameObjectType.UserObject)]
	public class PlayerControlAspect : BaseControlAspect
	{
		/// <summary>
		/// Each id picks the command's handler where the command is received, so a value here must
		/// stay equal to the one registered on that side.
		/// </summary>
		private const int kCmdCmdSellObject = 1392341857;
		private const int kCmdCmdBuyReinforcement = 628447261;
		private const int kCmdCmdBuyTower = 1046323542;
		private const int kCmdCmdSetMovementDirection = 116374408;
		private const int kCmdCmdSetFireInput = 776903468;
		private const int kCmdCmdSetFireDirection = 1123994081;
		private const int kCmdCmdCastSkill = 233587288;

		private readonly JoysticReference movementJoystick = new JoysticReference();
		private readonly JoysticReference attackJoystick = new JoysticReference();

		/// <summary>
		/// Last direction from the movement joystick, kept so ResubmitMovementDirection can send it
		/// again; it is zero after the joystick is released or after Release.
		/// </summary>
		private Vector3 lastMovementDirection;

		public override void StartAspect()
		{
			base.StartAspect();

			// What the input events tell (a resubmit too) is sent to the server.
			OnChangeMovementDirection += CallCmdSetMovementDirection;
			OnChangeFireInput += CallCmdSetFireInput;
			OnCahngeFireDirection += CallCmdSetFireDirection;
			// The joysticks drive the control once the user object is the local user's.
			Owner.OnChangeBelongToUser += OnChangeBelongToUser;
			// The event only reports later changes, so the current state is applied at once; a
			// user object that already belongs to the user gets its joysticks here.
			OnChangeBelongToUser(Owner.BelongsToUser);
		}

		private void OnChangeBelongToUser(bool belongsToUser)
		{
			if (belongsToUser)
			{
				SubscribeEvents();
			}
			else
			{
				UnsubscribeEvents();
			}
		}

		protected override void SubscribeEvents()
		{
			// Each joystick's screen coordinates are refreshed before it starts taking touches.
			movementJoystick.UpdateScreenCoordinates();
			attackJoystick.UpdateScreenCoordinates();

			movementJoystick.Subscribe(JoysticksType.MovementJoystick, OnMovementDown, OnMovementUp, OnMovementMove);
			attackJoystick.Subscribe(JoysticksType.AttackJoystick, OnAttackDown, OnAttackUp, OnAttackMove, true);
			Client.UiManager.SlotsElementsManager.OnButtonDown += OnSlotButtonDown;
			// Modes without buildable areas have no controller, so tower buying is hooked only
			// where one exists.
			if (SharedSingletons.Game.ModeData.BuildableAreasController != null)
			{
				SharedSingletons.Game.ModeData.BuildableAreasController.OnBuyTower += OnBuyTower;
			}
		}

		protected override void UnsubscribeEvents()
		{
			movementJoystick.Unsubscribe();
			attackJoystick.Unsubscribe();
			Client.UiManager.SlotsElementsManager.OnButtonDown -= OnSlotButtonDown;
			// The null-conditional on ModeData lets unsubscribing run even when the mode data is
			// already gone, as it can be during Release.
			if (SharedSingletons.Game.ModeData?.BuildableAreasController != null)
			{
				SharedSingletons.Game.ModeData.BuildableAreasController.OnBuyTower -= OnBuyTower;
			}
		}

		/// <summary>
		/// An ability button (the ultimate's too) or a consumable's casts its skill; a reinforcement button buys its
		/// reinforcement.
		/// </summary>
		private void OnSlotButtonDown(SlotsButtonsType type, string elementId)
		{
			if (type == SlotsButtonsType.Abilities || type == SlotsButtonsType.Consumables)
			{
				CallCmdCastSkill(elementId);
			}
			else if (type == SlotsButtonsType.Reinforcements)
			{
				BuyReinforcementWithData(new BuyableReinforcementSkillData(elementId));
			}
		}

		private void OnBuyTower(int buildableAreaId, int nodeId, string typeId)
		{
			BuyTowerWithData(new BuyableTowersSkillData(typeId, nodeId, buildableAreaId));
		}

		public void BuyTowerWithData(BuyableTowersSkillData data)
		{
			CallCmdBuyTower(data.TypeId, data.NodeId, data.BuildableAreaId);
		}

		public override void SellObject(IGameObject objectToSell)
		{
			// The sell command carries a NetId, so an object that is not an INetworkGameObject is
			// ignored without any command.
			if (objectToSell is INetworkGameObject networkObject)
			{
				CallCmdSellObject(networkObject.NetId);
			}
		}

		public void BuyReinforcementWithData(BuyableReinforcementSkillData data)
		{
			// A null way id is sent as an empty string, so the writer always gets a string.
			CallCmdBuyReinforcement(data.SkillId, data.WayId ?? string.Empty);
		}

		public override void ResubmitMovementDirection()
		{
			// Sends the saved direction again with the current time through the same event that
			// feeds CallCmdSetMovementDirection.
			OnChangeMovementDirection?.Invoke(lastMovementDirection, Time.time);
		}

		public override void ResubmitMovementPosition(Vector3 position, float time, byte modeOfMovement)
		{
			// The byte is cast back to ModeOfMovement, and the position is tagged as a
			// reliable-channel resubmit for the listeners of OnChangeMovementPosition.
			OnChangeMovementPosition?.Invoke(position, time, TransferMovementPositionType.ReliableChannelResubmitPosition,
				(Movable.Helpers.ModeOfMovement) modeOfMovement);
		}

		public override void Release()
		{
			// Ownership is unhooked first, so an ownership change during teardown cannot subscribe
			// the joysticks again.
			Owner.OnChangeBelongToUser -= OnChangeBelongToUser;
			UnsubscribeEvents();
			lastMovementDirection = Vector3.zero;
			base.Release();
		}

		private void OnMovementDown()
		{
			HasMoveInput = true;
		}

		private void OnMovementUp()
		{
			HasMoveInput = false;
			// Releasing the joystick sends a zero direction and clears the saved one, so a later
			// resubmit also sends zero.
			lastMovementDirection = Vector3.zero;
			OnChangeMovementDirection?.Invoke(lastMovementDirection, Time.time);
		}

		private void OnMovementMove(Vector3 direction)
		{
			lastMovementDirection = direction;
			OnChangeMovementDirection?.Invoke(direction, Time.time);
		}

		private void OnAttackDown()
		{
			HasFireInput = true;
		}

		private void OnAttackUp()
		{
			HasFireInput = false;
		}

		private void OnAttackMove(Vector3 direction)
		{
			// Only stores the aim direction; it is sent by whatever raises OnCahngeFireDirection.
			fireFacingDirection = direction;
		}

		private void CallCmdSellObject(uint objectNetId)
		{
			var writer = StartCommand(kCmdCmdSellObject);
			writer.Write(objectNetId);
			SendCommandInternal(writer, 0, "CmdSellObject");
		}

		private void CallCmdBuyReinforcement(string skillId, string wayId)
		{
			var writer = StartCommand(kCmdCmdBuyReinforcement);
			writer.Write(skillId);
			writer.Write(wayId);
			SendCommandInternal(writer, 0, "CmdBuyReinforcement");
		}

		private void CallCmdBuyTower(string typeId, int nodeId, int buildableAreaId)
		{
			// Fields are written in the order the receiver reads them, so the order and types of
			// these writes must not change on one side alone.
			var writer = StartCommand(kCmdCmdBuyTower);
			writer.Write(typeId);
			writer.Write(nodeId);
			writer.Write(buildableAreaId);
			SendCommandInternal(writer, 0, "CmdBuyTower");
		}

		private void CallCmdSetMovementDirection(Vector3 direction, float time)
		{
			var writer = StartCommand(kCmdCmdSetMovementDirection);
			writer.Write(direction);
			writer.Write(time);
			SendCommandInternal(writer, 0, "CmdSetMovementDirection");
		}

		private void CallCmdSetFireInput(bool fire)
		{
			var writer = StartCommand(kCmdCmdSetFireInput);
			writer.Write(fire);
			SendCommandInternal(writer, 0, "CmdSetFireInput");
		}

		private void CallCmdSetFireDirection(Vector3 direction)
		{
			var writer = StartCommand(kCmdCmdSetFireDirection);
			writer.Write(direction);
			SendCommandInternal(writer, 0, "CmdSetFireDirection");
		}

		private void CallCmdCastSkill(string skillId)
		{
			var writer = StartCommand(kCmdCmdCastSkill);
			writer.Write(skillId);
			SendCommandInternal(writer, 0, "CmdCastSkill");
		}
	}
}
