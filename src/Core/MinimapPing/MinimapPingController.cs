/*
 * Minimap ping menu: one controller, kept in a static field from Awake, toggles its ping buttons
 * and its own sprite. Clicking a button closes the menu and sends a MapPingMessage to the server.
 * The message carries the button's list index and the local team and goes through the local user's
 * in-game messages aspect. ShowPing shows the action icon at the button with a given index,
 * choosing attack or defend from that element's IsNeedToAttack. The two element subclasses choose
 * attack when the base's or capture point's team is not allied to the local team.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.MiniMap;
using Assets.Scripts.UI.MiniMap.ActionArea;
using Core.GameLogic.Aspects.ControlAspects;
using Core.GameLogic.GameModes;
using Core.GameLogic.GameObjects;
using Core.GameLogic.InGameMessages;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Core.MinimapPing
{
	public class MinimapPingController : MonoBehaviour
	{
		private const float ShowDelay = 1f;

		[SerializeField] private List<UIPingElement> pingElements = new List<UIPingElement>();
		[SerializeField] private UIMiniMapActionIcon actionIcon;
		[SerializeField] private Sprite activeSprite;
		[SerializeField] private Sprite inactiveSprite;

		private Image selfImage;

		private static MinimapPingController instance;

		private bool isActive;

		private void Awake()
		{
			// The most recent Awake wins; OnDestroy clears it so ShowPing then does nothing.
			instance = this;

			foreach (var ping in pingElements)
			{
				ping.OnClick += OnClickElement;
				ping.gameObject.SetActive(false);
			}

			selfImage = GetComponent<Image>();
		}

		private void OnDestroy()
		{
			instance = null;
		}

		public void ChangeState()
		{
			isActive = !isActive;

			if (selfImage != null)
			{
				selfImage.sprite = isActive ? activeSprite : inactiveSprite;
			}

			foreach (var ping in pingElements)
			{
				ping.gameObject.SetActive(isActive);
			}
		}

		private void OnClickElement(UIPingElement uiPingElement)
		{
			var index = pingElements.IndexOf(uiPingElement);
			// Clicks only happen while the menu is open, so this toggle hides all elements.
			ChangeState();

			INetworkGameObject localUserObject = SharedSingletons.Game.InGameUsers.LocalUser.UserObject;

			if (localUserObject != null)
			{
				var message = new MapPingMessage();
				// The index is sent as a byte, so sender and ShowPing must share the same list
				// order.
				message.Initialize((byte)index, SharedSingletons.Game.InGameUsers.LocalUser.Team);

				localUserObject.GetActiveAspect<IInGameMessagesControlAspect>().TransferMessageToServer(message);
			}
		}

		public static void ShowPing(int index)
		{
			if (instance == null || instance.pingElements.Count <= index)
			{
				return;
			}

			instance.actionIcon.Show(instance.pingElements[index].transform, instance.pingElements[index].IsNeedToAttack());
		}
	}

	public class UIPingBaseElement : UIPingElement
	{
		[SerializeField] private Team currentTeam;

		public override bool IsNeedToAttack()
		{
			return !SharedSingletons.Game.InGameUsers.LocalUser.Team.IsAlly(currentTeam);
		}
	}

	[UsedImplicitly]
	public class UIPingCapturablePointElement : UIPingElement
	{
		[SerializeField] private UIMiniMapCapturePoint miniMapCapturablePoint;

		public override bool IsNeedToAttack()
		{
			if (miniMapCapturablePoint.CurrentPoint == null)
			{
				Debug.LogError("Current point are null!!!");
				// With no current point, the ping defaults to attack.
				return true;
			}

			return !SharedSingletons.Game.InGameUsers.LocalUser.Team.IsAlly(miniMapCapturablePoint.CurrentPoint.PointTeam);
		}
	}
}
