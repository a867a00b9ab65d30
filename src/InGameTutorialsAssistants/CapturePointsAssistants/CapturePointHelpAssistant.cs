/*
 * Points low-level players at a capture point to take. At most once per updateDelay seconds,
 * Update picks a target point for the local player's team, places pointArrowObject above it, and
 * attaches the navigation arrow to the controlled unit, aimed at that point. Capture and loss
 * events on the points reset nextUpdateTime to zero so that the next frame recomputes.
 * Subscription to those events is retried each frame until the mode exposes its points. If the
 * user, unit, team, respawn state or target is unavailable, or if anything throws, the helpers are
 * hidden instead.
 */
using System;
using Core;
using Core.GameLogic;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.CaptureAspects;
using Core.GameLogic.GameModes;
using Core.GameLogic.GameObjects;
using SolleTia.BackEnd;
using UnityEngine;
using GameObject = UnityEngine.GameObject;
using Object = UnityEngine.Object;

namespace InGameTutorialsAssistants.CapturePointsAssistants
{
	public class CapturePointHelpAssistant : MonoBehaviour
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

		private CapturedPointsMode captureMode;

		/// <summary>
		/// Caches the mode on the first non-null read; the direct cast throws InvalidCastException
		/// when ModeData is of another mode type.
		/// </summary>
		private CapturedPointsMode Mode
		{
			get
			{
				if (captureMode == null)
				{
					var coreMode = SharedSingletons.Game.ModeData;
					if (coreMode != null)
					{
						captureMode = (CapturedPointsMode) coreMode;
					}
				}

				return captureMode;
			}
		}

		private void Awake()
		{
			// A deactivated object gets no Update calls, so players above maxLevel never see these
			// helpers.
			if (PlayFabUserInfoCtrl.currentLevel > maxLevel)
			{
				gameObject.SetActive(false);
			}
		}

		private bool isSubscribedOnPoints;

		private void SubscribeOnPoints()
		{
			// The flag is set only once a non-empty CapturablePointAspect array is found, so
			// Update keeps retrying until then and the handlers are added only once.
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

				var maxPointGeneration = (byte) 0;
				
				var distanceToClosestPoint = float.MaxValue;

				var data = Mode.GetCapturePointDataForTeam(userTeam);

				if (data == null)
				{
					DisableHelpersObjects();

					return;
				}

				// A point whose default team is the player's always replaces the current choice.
				// Other points count only if they are active for the team: the higher
				// PointGeneration wins, and ties go to the nearer point. Example: own-default A at
				// 30, then active B of generation 1 at 50, then active C of generation 1 at 20
				// chooses A, then B for its higher generation, then C for being nearer.
				foreach (var controlPoint in data)
				{
					var point = controlPoint.point;
					if (point.DefaultTeam == userTeam)
					{
						distanceToClosestPoint = Vector3.Distance(point.transform.position, controlledUnit.transform.position);
						destPoint = point;
					}
					else if (Mode.IsPointActiveForTeam(userTeam, point))
					{
						if (maxPointGeneration <= controlPoint.PointGeneration)
						{
							if (maxPointGeneration == controlPoint.PointGeneration)
							{
								var curDistance = Vector3.Distance(point.transform.position, controlledUnit.transform.position);

								if (curDistance < distanceToClosestPoint)
								{
									distanceToClosestPoint = curDistance;
									destPoint = point;
								}
							}
							else
							{
								maxPointGeneration = controlPoint.PointGeneration;
								distanceToClosestPoint = Vector3.Distance(point.transform.position, controlledUnit.transform.position);
								destPoint = point;
							}
						}
					}
				}

				if (destPoint == null)
				{
					DisableHelpersObjects();

					return;
				}

				bool isEnemyOnPoint = false;
				var pointPosition = destPoint.Owner.Position;

				// Sets isEnemyOnPoint when a living unit of a team other than the player's is
				// within distanceToPoint of the target. Objects without a team aspect fail the
				// pattern and are skipped, and once the flag is set the remaining callbacks return
				// at once.
				SharedSingletons.Game.ModeData.ObjectsContainer.ForEach<IDeathAspect>(aspect =>
				{
					if (isEnemyOnPoint || aspect.IsDead)
					{
						return;
					}

					if (aspect.Owner.GameObjectConfig.GameObjectType != GameObjectType.Unit) return; 
					if (!(aspect.Owner.GetActiveAspect<ITeamAspect>()?.Team is Team team) ||
					    team == userTeam) return;

					if (MathHelper.IsPointInsideDistance(pointPosition, aspect.Owner.Position, distanceToPoint))
					{
						isEnemyOnPoint = true;
					}
				});

				// distanceToClosestPoint is updated together with every assignment of destPoint,
				// so this is the unit's distance to the chosen target.
				if (distanceToClosestPoint < minDistanceToHideHelpers)
				{
					DisableHelpersObjects();

					return;
				}

				pointArrowObject.transform.position = pointPosition + pointArrowOffset;
				// When an enemy is near the point, only the marker above it is hidden; the
				// navigation arrow is still shown.
				pointArrowObject.SetActive(!isEnemyOnPoint);
				// Parenting first makes the following localPosition an offset from the unit, so
				// the arrow moves with the unit.
				navigationArrowAssistant.transform.parent = controlledUnit.transform;
				
				navigationArrowAssistant.transform.localPosition = navigationArrowLocalPosition;
				navigationArrowAssistant.gameObject.SetActive(true);
				navigationArrowAssistant.SetDestination(pointPosition);
			}
			catch
			{
				// Any exception while evaluating hides the helpers instead of propagating out of
				// Update.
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
				// Detaching stops the arrow from following the unit and from being destroyed along
				// with it.
				navigationArrowAssistant.transform.parent = null;
			}
		}
	}
}
