/*
 * Holds three cooperating pieces of input plumbing. InGameMessagesControlAspect serializes an
 * in-game message and sends it to the server, where it is deserialized. JoysticReference attaches
 * to one on-screen joystick and relays presses, releases and camera-relative move directions to
 * caller callbacks, optionally delaying the release. UserUnitControlAspect lets a unit or user
 * object mirror the control aspect of its owner's user object: it reads that aspect's state and
 * forwards its events to its own listeners.
 */
using Core.ComplexValue;
using Core.GameLogic.Configs;
using Core.GameLogic.GameObjects;
using Core.GameLogic.InGameMessages;
using Core.GameLogic.ObjectModel;
using Core.UI.SlotsElements;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.GameLogic.Aspects.ControlAspects
{
	public partial class InGameMessagesControlAspect : BaseNetworkAspect, IInGameMessagesControlAspect
	{
		/// <summary>
		/// The message travels as bytes; CallCmdSendMessageToServer passes them to the [Command]
		/// method below, which runs on the server.
		/// </summary>
		public void TransferMessageToServer(InGameMessage message)
		{
			var bytes = message.Serialize();
			CallCmdSendMessageToServer(bytes);
		}

		/// <summary>
		/// Runs on the server and gives the raw bytes to InGameMessagesController.Deserialize.
		/// </summary>
		[Command]
		void CmdSendMessageToServer(byte[] bytes)
		{
			InGameMessagesController.Deserialize(bytes);
		}

		public override void Release()
		{
		}
	}

	public partial class JoysticReference
	{
		/// <summary>
		/// When true, OnUp waits delayOnUpTime seconds of real time (0.3 by default) before firing
		/// the up callback.
		/// </summary>
		private bool delayOnUp = false;
		/// <summary>
		/// The pending delayed release, started on the joystick's MonoBehaviour so OnDown can stop
		/// it.
		/// </summary>
		private Coroutine coroutineDelay;

		private float delayOnUpTime = 0.3f;

		/// <summary>
		/// Null means nothing is subscribed; Unsubscribe then returns at once.
		/// </summary>
		private JoysticksType? currentType;
		protected Action OnDownCallBack;
		protected Action OnUpCallBack;

		/// <summary>
		/// This is true while a press reported to the listener is open. Subscribe, OnDown and OnUp
		/// keep it current.
		/// </summary>
		private bool isPressed;

		/// <summary>
		/// If given, this joystick is used instead of looking one up by type.
		/// </summary>
		private SlotJoystickElement defaultJoystick;

		public JoysticReference(SlotJoystickElement joy = null)
		{
			defaultJoystick = joy;
		}

		public Vector3 ScreenForward { get; private set; }
		public Vector3 ScreenRight { get; private set; }
		/// <summary>
		/// Only the camera's yaw is used, so both vectors lie flat. With yaw 90, ScreenForward is
		/// (1,0,0) and ScreenRight is (0,0,-1). Call this before moves arrive, or OnMove works with
		/// zero vectors.
		/// </summary>
		public void UpdateScreenCoordinates()
		{
			Quaternion quaternion = Quaternion.Euler(0f, Camera.main.transform.eulerAngles.y, 0f);
			ScreenForward = quaternion * Vector3.forward;
			ScreenRight = quaternion * Vector3.right;
		}

		SlotJoystickElement joystick = null;
		/// <summary>
		/// Unsubscribe runs first, so the previous joystick's handlers are removed and any open
		/// press is closed. If the joystick is already held, the down callback fires at once so the
		/// caller does not miss a press in progress.
		/// </summary>
		public void Subscribe(JoysticksType type, Action onDownCallBack, Action onUpCallBack, Action<Vector3> onMoveCallBack, bool delayOnUp = false)
		{
			Unsubscribe();
			currentType = type;
			this.delayOnUp = delayOnUp;
			joystick = defaultJoystick;
			if (joystick == null)
			{
				joystick = Client.UiManager.SlotsElementsManager.GetJoystickByType(type);
			}

			if (joystick == null)
			{
				Debug.LogError("Error while trying subscribe on attack joystick!!!");
				return;
			}
			joystick.OnDown += OnDown;
			joystick.OnUp += OnUp;
			joystick.OnMove += OnMove;
			OnDownCallBack = onDownCallBack;
			OnUpCallBack = onUpCallBack;
			OnMoveCallBack = onMoveCallBack;

			if (joystick.IsPressed)
			{
				isPressed = true;
				OnDownCallBack?.Invoke();
			}
		}

		/// <summary>
		/// If a press is still open, the listener gets its up callback here, so every down it
		/// received is matched by an up.
		/// </summary>
		public void Unsubscribe()
		{
			if (currentType == null)
			{
				//Ссылка пустая, не вызываем
				return;
			}
			if (joystick != null)
			{
				joystick.OnDown -= OnDown;
				joystick.OnUp -= OnUp;
				joystick.OnMove -= OnMove;
			}
			currentType = null;
			joystick = null;
			delayOnUp = false;
			coroutineDelay = null;
			if (isPressed)
				OnUpCallBack?.Invoke();
			isPressed = false;
		}

		/// <summary>
		/// Maps stick axes onto the ground plane. With yaw 0, x=1 and y=0 give (1,0,0). A zero
		/// stick yields a zero vector after Normalize.
		/// </summary>
		private void OnMove(float x, float y)
		{
			var direction = x * ScreenRight + y * ScreenForward;
			direction.y = 0;
			direction.Normalize();
			OnMoveCallBack?.Invoke(direction);
		}

		/// <summary>
		/// A new press within the delay window cancels the pending release, so a quick re-press
		/// produces no up callback.
		/// </summary>
		private void OnDown(string joystickName)
		{
			if (delayOnUp && coroutineDelay != null)
			{
				joystick.StopCoroutine(coroutineDelay);
			}
			isPressed = true;
			OnDownCallBack?.Invoke();
		}

		private void OnUp(string joystickName)
		{
			isPressed = false;
			if (delayOnUp)
			{
				coroutineDelay = joystick.StartCoroutine(SimpleTimeOffsetCoroutine(delayOnUpTime));
			}
			else
			{
				OnUpCallBack?.Invoke();
			}
		}
		/// <summary>
		/// Uses real time, so the delay ignores Time.timeScale.
		/// </summary>
		private System.Collections.IEnumerator SimpleTimeOffsetCoroutine(float delay)
		{
			yield return new WaitForSecondsRealtime(delay);
			OnUpCallBack?.Invoke();
		}
	}

	/// <summary>
	/// Proxies the control aspect of the owner's user object. State getters return false, zero or
	/// null when no such aspect is active.
	/// </summary>
	[NetworkAspectProcessor(GameObjectType.Unit, GameObjectType.UserObject)]
	public class UserUnitControlAspect : BaseSwitchableNetworkAspect, IControlAspect
	{
		IGameObject UserObject;
		/// <summary>
		/// Looked up on every access, so it always reflects the user object's currently active
		/// control aspect.
		/// </summary>
		IControlAspect UserControlAspect
		{
			get
			{
				return UserObject?.GetActiveAspect<IControlAspect>();
			}
		}

		public bool HasMoveInput => UserControlAspect?.HasMoveInput ?? false;
		public Vector3 fireFacingDirection => UserControlAspect?.fireFacingDirection ?? Vector3.zero;
		public bool HasFireInput => UserControlAspect?.HasFireInput ?? false;
		public ComplexBoolValue IsUnderStun => UserControlAspect?.IsUnderStun;
		public Action<Vector3> OnCahngeFireDirection { get; set; } = null;
		public Action<bool> OnChangeFireInput { get; set; } = null;
		public Action<bool> OnChangeMoveInput { get; set; } = null;
		public Action<Vector3, float> OnChangeMovementDirection { get; set; } = null;
		public Action<Vector3, float, TransferMovementPositionType, Movable.Helpers.ModeOfMovement> OnChangeMovementPosition { get; set; } = null;
		public Action OnCastDirectionStarted { get; set; } = null;
		public Action OnCastDirectionFinished { get; set; } = null;

		/// <summary>
		/// If no control aspect is found, the error is logged and the forwarders are never
		/// attached.
		/// </summary>
		public override void StartAspect()
		{
			UserObject = Owner.GetUserObject();
			if (UserObject == null)
			{
				Debug.LogError("Не могу найти UserObject для Owner.UserId: " + Owner.UserId);
			}
			if (UserControlAspect == null)
			{
				Debug.LogError("StartAspect() - У подконтрольного обьекта нет юзер обьекта с котрол аспектом? имя обькта: " + name + " юзер обьект: " + UserObject?.GameObjectConfig?.name);
				return;
			}
			UserControlAspect.OnChangeMoveInput += UserControlOnChangeMoveInput;
			UserControlAspect.OnChangeMovementDirection += UserControlOnChangeMovementDirection;
			UserControlAspect.OnChangeMovementPosition += UserControlOnChangeMovementPosition;
			UserControlAspect.OnCahngeFireDirection += UserControlOnCahngeFireDirection;
			UserControlAspect.OnChangeFireInput += UserControlOnChangeFireInput;
		}

		/// <summary>
		/// Unsubscribes from whichever aspect is active now, then drops this aspect's own
		/// listeners.
		/// </summary>
		public override void Release()
		{
			if (UserControlAspect == null)
			{
				return;
			}
			UserControlAspect.OnChangeMoveInput -= UserControlOnChangeMoveInput;
			UserControlAspect.OnChangeMovementDirection -= UserControlOnChangeMovementDirection;
			UserControlAspect.OnChangeMovementPosition -= UserControlOnChangeMovementPosition;
			UserControlAspect.OnCahngeFireDirection -= UserControlOnCahngeFireDirection;
			UserControlAspect.OnChangeFireInput -= UserControlOnChangeFireInput;

			OnCahngeFireDirection = null;
			OnChangeFireInput = null;
			OnChangeMoveInput = null;
			OnChangeMovementDirection = null;
			OnChangeMovementPosition = null;
		}

		public override void CopyEvents(IAspect oldRealization)
		{
			IControlAspect oldAspect = oldRealization.Cast<IControlAspect>();

			OnCahngeFireDirection = oldAspect.OnCahngeFireDirection;
			OnChangeFireInput = oldAspect.OnChangeFireInput;
			OnChangeMoveInput = oldAspect.OnChangeMoveInput;
			OnChangeMovementDirection = oldAspect.OnChangeMovementDirection;
			OnChangeMovementPosition = oldAspect.OnChangeMovementPosition;
		}

		private void UserControlOnChangeMoveInput(bool value)
		{
			OnChangeMoveInput?.Invoke(value);
		}

		private void UserControlOnChangeMovementDirection(Vector3 direction, float time)
		{
			OnChangeMovementDirection?.Invoke(direction, time);
		}

		private void UserControlOnChangeMovementPosition(Vector3 direction, float time, TransferMovementPositionType movementPositionType, Movable.Helpers.ModeOfMovement modeOfMovement)
		{
			OnChangeMovementPosition?.Invoke(direction, time, movementPositionType, modeOfMovement);
		}

		private void UserControlOnCahngeFireDirection(Vector3 direction)
		{
			OnCahngeFireDirection?.Invoke(direction);
		}

		private void UserControlOnChangeFireInput(bool value)
		{
			OnChangeFireInput?.Invoke(value);
		}

		/// <summary>
		/// Logs an error and does nothing else.
		/// </summary>
		public void InitializeControl()
		{
			Debug.LogError("InitializeControl() - UserUnitControlAspect этава не умеет! И это должно быть выпилено из интерфейса");
		}

		/// <summary>
		/// Logs an error and falls back to Owner.
		/// </summary>
		public IGameObject GetActiveUnit()
		{
			Debug.LogError("InitializeControl() - UserUnitControlAspect этава не умеет! И это должно быть выпилено из интерфейса");
			return Owner;
		}

		public void FireInput(bool input)
		{
		}

		/// <summary>
		/// Delegates to the user object's control aspect; does nothing when there is none.
		/// </summary>
		public void SellObject(IGameObject objectToSell)
		{
			UserControlAspect?.SellObject(objectToSell);
		}

		public void ResubmitMovementDirection()
		{
			UserControlAspect?.ResubmitMovementDirection();
		}

		public void ResubmitMovementPosition(Vector3 position, float time, byte modeOfMovement)
		{
			UserControlAspect?.ResubmitMovementPosition(position, time, modeOfMovement);
		}
	}
}
