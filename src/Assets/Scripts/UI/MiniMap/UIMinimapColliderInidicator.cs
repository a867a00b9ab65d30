/*
 * Minimap marker that mirrors a collidable object's state. Update polls for the first object with
 * the configured config, shows the content to match its state, subscribes to state changes and
 * destruction, then disables itself. Destruction clears the reference and re-enables Update, so
 * the search starts again.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.CollidableObjects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using UnityEngine;
using Assets.Scripts.UI.MiniMap.Indicators;
using Core;
using Debug = UnityEngine.Debug;

namespace Assets.Scripts.UI.MiniMap
{
	public class UIMinimapColliderInidicator : UIMiniMapIndicator
	{
		[SerializeField] private GameObjectConfig observerObjectConfig;
		ICollidableObjectAspect observedDoor;

		private bool isObserverFinded = false;

		private void Start()
		{
			if (observerObjectConfig == null)
			{
				Debug.LogError("Observer object for minimap indicator are null!!! We need to set config in obseverObject value in game object " + gameObject.name);
				enabled = false;
			}
		}

		protected override void Update()
		{
			if (observedDoor == null)
			{
				var door = SharedSingletons.Game.ModeData.ObjectsContainer.GetFirstObjectByConfig(observerObjectConfig);
				if (door == null)
				{
					return;
				}

				observedDoor = door.GetActiveAspect<ICollidableObjectAspect>();

				if (observedDoor == null)
				{
					Debug.LogError("Observer door are null!!!");
					return;
				}

				ShowInidicatorState(observedDoor.State);
				observedDoor.OnStateChanged += OnDoorStateChanged;
				door.OnDestroyGameObject += OnDoorDestroy;
				enabled = false;
			}
		}

		private void OnDoorDestroy(IGameObject door)
		{
			// Re-enabling Update lets the next object with the configured config be picked up.
			door.OnDestroyGameObject -= OnDoorDestroy;
			observedDoor = null;
			enabled = true;
		}

		private void OnDoorStateChanged(bool state)
		{
			ShowInidicatorState(state);
		}

		private void ShowInidicatorState(bool isEnabled)
		{
			// Sets the content object directly, bypassing SetActiveContent, so neither the canvas
			// alpha nor the fog-of-war setting applies.
			content.SetActive(isEnabled);
		}
	}
}
