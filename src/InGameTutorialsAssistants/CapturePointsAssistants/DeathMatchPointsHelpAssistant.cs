/*
 * Guides low-level players in death match toward the nearest capture point that their team has not
 * captured. At most once per updateDelay seconds, Update chooses that point, shows
 * pointArrowObject above it, and attaches the navigation arrow to the controlled unit, aimed at
 * the point. Capture and loss events reset nextUpdateTime to zero so that the next frame
 * recomputes, and subscribing is retried each frame until the mode exposes its points. A missing
 * user, unit, team or respawn state, no candidate point, being close to the point, or any
 * exception hides the helpers.
 */
using Core;
using Core.GameLogic;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.CaptureAspects;
using Core.GameLogic.GameModes;
using Core.GameLogic.GameObjects;
using SolleTia.BackEnd;
using UnityEngine;
using GameObject = UnityEngine.GameObject;

namespace InGameTutorialsAssistants.CapturePointsAssistants
{
	public class DeathMatchPointsHelpAssistant : MonoBehaviour
	{
		[SerializeField]
		private int maxLevel = 50;

		[SerializeField]
		private float updateDelay = 2f;

		[SerializeField]
		private GameObject[] helpersObjects;

		[SerializeField]
		private GameObject pointArrowObject;

		[SerializeField]
		private Vector3 pointArrowOffset = Vector3.zero;

		[SerializeField]
		private Vector3 navigationArrowLocalPosition = Vector3.zero;

		[SerializeField]
		private NavigationArrowAssistant navigationArrowAssistant;

		[SerializeField]
		private int distanceToPoint = 15;

		[SerializeField]
		private int minDistanceToHideHelpers = 4;

		private float nextUpdateTime;

		private DeathMatchMode captureMode;

		/// <summary>
		/// Caches the mode on the first non-null read; the direct cast throws InvalidCastException
		/// when ModeData is not a DeathMatchMode.
		/// </summary>
		private DeathMatchMode Mode
		{
			get
			{
				if (captureMode == null)
				{
					var coreMode = SharedSingletons.Game.ModeData;
					if (coreMode != null)
					{
						captureMode = (DeathMatchMode)coreMode;
					}
				}

				return captureMode;
			}
		}

		private void Awake()
		{
			// Deactivating the object stops its Update calls, so players above maxLevel get no
			// guidance.
			if (PlayFabUserInfoCtrl.currentLevel > maxLevel)
			{
				gameObject.SetActive(false);
			}
		}

		private bool isSubscribedOnPoints;

		private void SubscribeOnPoints()
		{
			// The flag is set only once a non-empty CapturablePointAspect array is found, so
			// handlers are added exactly once and retried until then.
			if (Mode?.CapturablePointsAspects is CapturablePointAspect[] pointAspects && Mode?.CapturablePointsAspects.Length != 0)
			{
				foreach (var point in pointAspects)
				{
					point.OnCaptured += OnCaptured;
					point.OnLoosed += OnLoosed;
				}

				isSubscribedOnPoints = true;
			}
		}

		private void OnDestroy()
		{
			if (Mode?.CapturablePointsAspects is CapturablePointAspect[] pointAspects && Mode?.CapturablePointsAspects.Length != 0)
			{
				foreach (var point in pointAspects)
				{
					point.OnCaptured -= OnCaptured;
					point.OnLoosed -= OnLoosed;
				}
			}
		}

		private void OnLoosed(Team obj)
		{
			nextUpdateTime = 0;
		}

		private void OnCaptured(Team arg1, ICapturableAspect arg2)
		{
			nextUpdateTime = 0;
		}

		private void Update()
		{
			if (!isSubscribedOnPoints)
			{
				SubscribeOnPoints();
			}

			if (Time.time < nextUpdateTime)
			{
				return;
			}

			nextUpdateTime += updateDelay;

			if (Mode == null)
			{
				return;
			}

			try
			{
				var userObject = SharedSingletons.Game.InGameUsers.LocalUser?.UserObject;

				if (userObject == null || userObject.IsDestroyed)
				{
					DisableHelpersObjects();

					return;
				}

				var unitRespawnControlAspect = userObject.GetActiveAspect<IUnitRespawnControlAspect>();

				if (unitRespawnControlAspect == null || unitRespawnControlAspect.IsRespawning)
				{
					DisableHelpersObjects();

					return;
				}

				var teamAspect = userObject.GetActiveAspect<ITeamAspect>();
				var controlledUnit = userObject.GetUserControlledUnit();


				if (teamAspect == null)
				{
					DisableHelpersObjects();

					return;
				}

				if (controlledUnit == null)
				{
					DisableHelpersObjects();

					return;
				}

				var userTeam = teamAspect.Team;

				CapturablePointAspect destPoint = null;
				
				var distanceToClosestPoint = float.MaxValue;
				
				foreach (var pointAspect in Mode.CapturablePointsAspects)
				{
					// Only points captured by the player's team are skipped. Example: own-held at
					// 5, uncaptured at 40 and enemy-held at 25 picks the enemy-held point.
					if (pointAspect.IsCaptured && pointAspect.PointTeam == userTeam) continue;
					var curDistance = Vector3.Distance(pointAspect.transform.position, controlledUnit.transform.position);
					if (curDistance < distanceToClosestPoint)
					{
						distanceToClosestPoint = curDistance;
						destPoint = pointAspect;
					}
				}

				if (destPoint == null)
				{
					DisableHelpersObjects();
					return;
				}

				var pointPosition = destPoint.Owner.Position;
				
				// With the default of 4, a unit 3 units from the target hides the helpers, and one
				// at 5 keeps them shown.
				if (distanceToClosestPoint < minDistanceToHideHelpers)
				{
					DisableHelpersObjects();

					return;
				}

				pointArrowObject.transform.position = pointPosition + pointArrowOffset;
				pointArrowObject.SetActive(true);
				// Parenting before setting localPosition makes the offset relative to the unit, so
				// the arrow travels with it.
				navigationArrowAssistant.transform.parent = controlledUnit.transform;

				navigationArrowAssistant.transform.localPosition = navigationArrowLocalPosition;
				navigationArrowAssistant.gameObject.SetActive(true);
				navigationArrowAssistant.SetDestination(pointPosition);
			}
			catch
			{
				// Any exception while evaluating hides the helpers instead of escaping Update.
				DisableHelpersObjects();
			}
		}

		private void DisableHelpersObjects()
		{
			foreach (var obj in helpersObjects)
			{
				obj?.SetActive(false);
			}

			if(navigationArrowAssistant != null)
			{

				// Detaching stops the arrow from following the unit and from being destroyed with
				// it.
				navigationArrowAssistant.transform.parent = null;
			}
		}
	}
}
