/*
 * Re-checks the condition when the target's collision aspect reports objects entering or leaving,
 * counting only objects whose layer is in the config's mask. Config.ObjectsType picks raw Unity
 * collider events or game-object events, and Config.DetectionType picks enter, exit or both. The
 * aspect found at start is cached so the same instance is unsubscribed later.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Scripts.Core.GameLogic.Aspects.Conditions
{
	public class CollisionConditionMonitor : ConditionMonitor<CollisionConditionMonitorConfig>
	{
		/// <summary>
		/// Set in StartMonitoring and used by every subscribe and unsubscribe helper; stays null
		/// when the target has no active collision aspect, which makes StopMonitioring do nothing.
		/// </summary>
		private ICollisionAspect collisionAspect;

		public CollisionConditionMonitor(CollisionConditionMonitorConfig config) : base(config)
		{
		}

		protected override void StartMonitoring()
		{
			collisionAspect = Target?.GetActiveAspect<ICollisionAspect>();

			if(collisionAspect == default(ICollisionAspect))
			{
				return;
			}

			switch (Config.ObjectsType)
			{
				case CollisionConditionMonitorObjectsType.AnyCollision: SubscribeCollisions(); break;
				case CollisionConditionMonitorObjectsType.GameObjects: SubscribeGameObjects(); break;

				default:
					Debug.LogError($"Not implemented Collision ObjectsType!");
					break;
			}
		}

		protected override void StopMonitioring()
		{
			if(collisionAspect == default(ICollisionAspect))
			{
				return;
			}

			// Config is read again here, so ObjectsType and DetectionType must match their values
			// at start, or different handlers are removed than were added.
			switch (Config.ObjectsType)
			{
				case CollisionConditionMonitorObjectsType.AnyCollision: UnsubscribeCollisions(); break;
				case CollisionConditionMonitorObjectsType.GameObjects: UnsubscribeGameObjects(); break;

				default:
					Debug.LogError($"Not implemented Collision ObjectsType!");
					break;
			}
		}

		/// <summary>
		/// Hooks OnColliderEvent to enter, exit or both; with OnEnterAndExit the condition is
		/// re-checked on each of the two events.
		/// </summary>
		protected void SubscribeCollisions()
		{
			switch (Config.DetectionType)
			{
				case CollisionConditionMonitorDetectionType.OnEnter: collisionAspect.OnObjectEnter += OnColliderEvent; break;
				case CollisionConditionMonitorDetectionType.OnExit: collisionAspect.OnObjectExit += OnColliderEvent; break;
				case CollisionConditionMonitorDetectionType.OnEnterAndExit:
					collisionAspect.OnObjectEnter += OnColliderEvent;
					collisionAspect.OnObjectExit += OnColliderEvent;
					break;

				default:
					Debug.LogError($"Not implemented Collision DetectionType!");
					break;
			}
		}

		protected void UnsubscribeCollisions()
		{
			switch (Config.DetectionType)
			{
				case CollisionConditionMonitorDetectionType.OnEnter: collisionAspect.OnObjectEnter -= OnColliderEvent; break;
				case CollisionConditionMonitorDetectionType.OnExit: collisionAspect.OnObjectExit -= OnColliderEvent; break;
				case CollisionConditionMonitorDetectionType.OnEnterAndExit:
					collisionAspect.OnObjectEnter -= OnColliderEvent;
					collisionAspect.OnObjectExit -= OnColliderEvent;
					break;

				default:
					Debug.LogError($"Not implemented Collision DetectionType!");
					break;
			}
		}

		/// <summary>
		/// Same choice as SubscribeCollisions, but for events that carry an IGameObject, handled by
		/// OnGameObjectEvent.
		/// </summary>
		protected void SubscribeGameObjects()
		{
			switch (Config.DetectionType)
			{
				case CollisionConditionMonitorDetectionType.OnEnter: collisionAspect.OnGameObjectEnter += OnGameObjectEvent; break;
				case CollisionConditionMonitorDetectionType.OnExit: collisionAspect.OnGameObjectExit += OnGameObjectEvent; break;
				case CollisionConditionMonitorDetectionType.OnEnterAndExit:
					collisionAspect.OnGameObjectEnter += OnGameObjectEvent;
					collisionAspect.OnGameObjectExit += OnGameObjectEvent;
					break;

				default:
					Debug.LogError($"Not implemented Collision DetectionType!");
					break;
			}
		}
		protected void UnsubscribeGameObjects()
		{
			switch (Config.DetectionType)
			{
				case CollisionConditionMonitorDetectionType.OnEnter: collisionAspect.OnGameObjectEnter -= OnGameObjectEvent; break;
				case CollisionConditionMonitorDetectionType.OnExit: collisionAspect.OnGameObjectExit -= OnGameObjectEvent; break;
				case CollisionConditionMonitorDetectionType.OnEnterAndExit:
					collisionAspect.OnGameObjectEnter -= OnGameObjectEvent;
					collisionAspect.OnGameObjectExit -= OnGameObjectEvent;
					break;

				default:
					Debug.LogError($"Not implemented Collision DetectionType!");
					break;
			}
		}

		private void OnColliderEvent(GameObject obj)
		{
			if (!HasLayer(obj))
			{
				return;
			}

			UpdateCondition();
		}

		/// <summary>
		/// Unwraps the Unity object so both event kinds go through the same layer filter.
		/// </summary>
		private void OnGameObjectEvent(IGameObject obj)
		{
			if (!HasLayer(obj.gameObject))
			{
				return;
			}

			UpdateCondition();
		}

		/// <summary>
		/// True when the object's layer bit is already in the mask, since OR-ing it in then leaves
		/// the mask unchanged; with mask 5 (layers 0 and 2), layer 2 gives 5 | 4 = 5, true, and
		/// layer 1 gives 5 | 2 = 7, false.
		/// </summary>
		private bool HasLayer(GameObject obj)
		{
			return Config.CollisionLayerMask == (Config.CollisionLayerMask | (1 << obj.layer));
		}
	}
}
