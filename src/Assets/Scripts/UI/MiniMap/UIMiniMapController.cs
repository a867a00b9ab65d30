/*
 * Owns the minimap's indicators. AddMinimapIndicator creates an indicator through the factory and
 * records it per aspect, or queues the request while the factory is uninitialized.
 * InitMinimapForViewer passes the bounds and rotation flag to the factory and camera for a viewer
 * team, then replays the queue. Update moves each recorded indicator that has an owner every
 * frame. RemoveMinimapIndicator destroys and forgets an indicator and drops any queued request for
 * the same aspect.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.UI.MiniMap.Indicators;
using Core;
using Core.GameLogic.Aspects;
using Core.Network;
using JetBrains.Annotations;
using UnityEngine;
using Debug = Core.Debug;

namespace Assets.Scripts.UI.MiniMap
{
	public class UIMiniMapController : MonoBehaviour
	{
		[SerializeField] GameObject rotatableItems;
		[SerializeField] private Bounds worldBounds;
		[SerializeField] private Bounds containerBounds;
		[SerializeField] private UIMiniMapCameraController cameraController;
		[SerializeField] private UIMiniMapIndicatorFactory indicatorFactory;
		private Team observerTeam;

		private Dictionary<IMinimapIndicatorAspect, IMovableIndicator> movableIndicators = new Dictionary<IMinimapIndicatorAspect, IMovableIndicator>();
		private List<DelayedMinimapIndicatorInfo> delayedIndicatorsInfoList = new List<DelayedMinimapIndicatorInfo>();
		/// <summary>
		/// True only for a Team1 viewer.
		/// </summary>
		public bool NeedRotate
		{
			get
			{
				var serverInfo = SharedSingletons.NetworkController.ServerController.CurrentServer;
				serverInfo.GetMatchType();

				return observerTeam == Team.Team1;
			}
		}

		public void InitMinimapForViewer(Team viewerTeam)
		{
			// Passing the current team again returns without reinitializing or replaying the
			// queue.
			if (viewerTeam.Equals(observerTeam))
			{
				return;
			}
			observerTeam = viewerTeam;
			InternalInitialize();
		}

		public IMovableIndicator AddMinimapIndicator(IMinimapIndicatorAspect minimapAspect, UIMiniMapIndicator indicatorPrefab)
		{
			try
			{
				if (indicatorFactory.IsInitialized)
				{
					var indicator = indicatorFactory.CreateIndicator(minimapAspect, indicatorPrefab);
					if (indicator != null)
					{
						// The duplicate check runs after creation; on a duplicate, null is
						// returned and the existing entry is kept.
						if (movableIndicators.ContainsKey(minimapAspect))
						{
							Debug.LogError($"Такой индикатор уже есть в списке! object: {minimapAspect.Owner?.GameObjectConfig?.name}");
							return null;
						}

						movableIndicators.Add(minimapAspect, indicator);
					}

					return indicator;
				}

				// While the factory isn't ready the request is queued and null is returned; the
				// indicator made during replay is not handed back to this caller.
				delayedIndicatorsInfoList.Add(new DelayedMinimapIndicatorInfo(minimapAspect, indicatorPrefab));
			}
			catch (Exception exception)
			{
				Debug.LogErrorUI("AddMinimapIndicator Exception: \n" + exception);
			}

			return null;
		}

		public void RemoveMinimapIndicator(IMinimapIndicatorAspect minimapAspect)
		{
			if (movableIndicators.ContainsKey(minimapAspect))
			{
				movableIndicators[minimapAspect]?.Destroy();
				movableIndicators.Remove(minimapAspect);
			}

			for (var i = 0; i < delayedIndicatorsInfoList.Count; i++)
			{
				if (delayedIndicatorsInfoList[i].indicatorAspect == minimapAspect)
				{
					delayedIndicatorsInfoList.RemoveAt(i);
					// Steps back after RemoveAt so the element shifted into slot i is also
					// checked, removing every queued request for the aspect.
					i--;
				}
			}
		}

		private void InternalInitialize()
		{
			gameObject.SetActive(true);

			indicatorFactory.Initialize(worldBounds, containerBounds, NeedRotate);
			cameraController.Initialize(worldBounds, containerBounds, NeedRotate);

			// Turns the rotatable items 180 degrees about Z for the rotated view.
			if(NeedRotate && rotatableItems != null)
				rotatableItems.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));

			foreach (var element in delayedIndicatorsInfoList)
			{
				AddMinimapIndicator(element.indicatorAspect, element.indicatorPrefab);
			}

			// Cleared after the loop because modifying a List inside foreach throws.
			delayedIndicatorsInfoList.Clear();
		}

		private void OnActionModeStateChanged(bool isEnabled)
		{
			cameraController.enabled = !isEnabled;
		}

		[UsedImplicitly]
		private void Update()
		{
			foreach (var element in movableIndicators)
			{
				var indicator = element.Value;
				if (indicator?.Owner != null)
				{
					indicator.UpdatePosition();
				}
			}
		}
	}
}
