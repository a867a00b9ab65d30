/*
 * Shows one capture point on the minimap with team images for the owner and a warning image. The
 * warning's colour and visibility depend on who may capture the point. InitializeElement finds the
 * point by its configured object config, then UpdatePointStatus sets the images. UpdatePointStatus
 * disables the component and re-enables it only when the user's own point is capturable by the
 * opposing team, so the throttled enemy-proximity scan in Update runs only then.
 */
using Core;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.CaptureAspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameModes;
using Core.GameLogic.GameObjects;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Debug = Core.Debug;

namespace Assets.Scripts.UI.MiniMap
{
	public class UIMiniMapCapturePoint : MonoBehaviour
	{
		private const float UpdateDelay = 0.5f;
		[SerializeField] private Image blueTeamImage;
		[SerializeField] private Image yellowTeamImage;
		[SerializeField] private Image warningObjectImage;
		[SerializeField] private float maxDistanceToPoint = 5f;
		[SerializeField] private Color greenColor;
		[SerializeField] private Color redColor;
		[SerializeField] private bool blinkGreenIfAvaileable = true;
		[SerializeField] private GameObjectConfig currentPointConfig;

		private float lastUpdateDelayTime;
		public ICapturableAspect CurrentPoint { get; private set; }
		private Team CurrentUserTeam { get; set; }

		[UsedImplicitly]
		private void Awake()
		{
			if (currentPointConfig == null)
			{
				Debug.LogError($"Point config for point = {gameObject.name} are null!!!");
				enabled = false;
			}

			// Team images start hidden until UpdatePointStatus finds the point captured.
			blueTeamImage.gameObject.SetActive(false);
			yellowTeamImage.gameObject.SetActive(false);
		}

		public void InitializeElement(InGameMode mode, Team userTeam, Team oppositeTeam)
		{
			CurrentPoint = FindPoint(currentPointConfig);

			UpdatePointStatus(mode, userTeam, oppositeTeam);
		}

		public void UpdatePointStatus(InGameMode mode, Team userTeam, Team oppositeTeam)
		{
			if (CurrentPoint == null)
			{
				return;
			}

			// Stays off unless the branch below finds the user's own point contestable; this also
			// keeps the enemy scan from overriding the warning state set here.
			enabled = false;

			CurrentUserTeam = userTeam;
			// 11. если захвачена
			if (CurrentPoint.IsCaptured)
			{
				// A team other than Team0 or Team1 leaves both images as they were.
				switch (CurrentPoint.PointTeam)
				{
					case Team.Team0:
						blueTeamImage.gameObject.SetActive(true);
						yellowTeamImage.gameObject.SetActive(false);
						break;
					case Team.Team1:
						blueTeamImage.gameObject.SetActive(false);
						yellowTeamImage.gameObject.SetActive(true);
						break;
				}

				// On the user's own point the warning is hidden here. If the opponent can capture
				// it, the warning is coloured red and Update shows it once an enemy unit comes
				// within range.
				if (CurrentPoint.PointTeam == userTeam)
				{
					if (mode.IsPointActiveForTeam(oppositeTeam, (CapturablePointAspect) CurrentPoint))
					{
						warningObjectImage.color = redColor;
						enabled = true;
					}

					warningObjectImage.gameObject.SetActive(false);
				}
				else
				{
					// On a point held by the other team, the warning blinks green if the user's
					// team may capture it and blinking is allowed; otherwise it is hidden.
					if (mode.IsPointActiveForTeam(userTeam, (CapturablePointAspect) CurrentPoint))
					{
						if (blinkGreenIfAvaileable)
						{
							warningObjectImage.color = greenColor;
							warningObjectImage.gameObject.SetActive(true);
						}
						else
						{
							warningObjectImage.gameObject.SetActive(false);
						}
					}
					else
					{
						warningObjectImage.gameObject.SetActive(false);
					}
				}
			}
			else
			{
				// On an uncaptured point no team image shows, and the same green-or-hidden rule as
				// for an enemy-held point applies.
				blueTeamImage.gameObject.SetActive(false);
				yellowTeamImage.gameObject.SetActive(false);
				if (mode.IsPointActiveForTeam(userTeam, (CapturablePointAspect) CurrentPoint))
				{
					if (blinkGreenIfAvaileable)
					{
						warningObjectImage.color = greenColor;
						warningObjectImage.gameObject.SetActive(true);
					}
					else
					{
						warningObjectImage.gameObject.SetActive(false);
					}
				}
				else
				{
					warningObjectImage.gameObject.SetActive(false);
				}
			}
		}

		[UsedImplicitlyAttribute]
		private void Update()
		{
			// Skips until a team other than None has been stored and the point was found.
			if (CurrentUserTeam == Team.None || CurrentPoint == null)
			{
				return;
			}

			// Scans at most every UpdateDelay seconds. The countdown starts at 0, so the first
			// enabled frame scans at once and later scans wait 0.5 s.
			lastUpdateDelayTime -= Time.deltaTime;

			if (lastUpdateDelayTime > 0f)
			{
				return;
			}
			lastUpdateDelayTime = UpdateDelay;

			var isEnemyOnPoint = false;
			var pointPosition = CurrentPoint.Owner.Position;
			SharedSingletons.Game.ModeData.ObjectsContainer.ForEach((IDeathAspect aspect) =>
			{
				// Once one enemy is found, the remaining callbacks return early. Dead objects are
				// skipped.
				if (isEnemyOnPoint || aspect.IsDead)
				{
					return;
				}
				if (aspect.Owner.GameObjectConfig.GameObjectType != GameObjectType.Unit)
				{
					return;
				}

				// Objects without a team aspect count as enemies; only units on the user's team
				// are ignored.
				var team = aspect.Owner.GetActiveAspect<ITeamAspect>()?.Team;
				if (team != null)
				{
				if (team == CurrentUserTeam)
				{
					return;
				}
				}

				if (MathHelper.IsPointInsideDistance(pointPosition, aspect.Owner.Position, maxDistanceToPoint))
				{
					isEnemyOnPoint = true;
				}
			});

			// The warning is shown exactly while some qualifying unit is within maxDistanceToPoint
			// of the point owner's position.
			warningObjectImage.gameObject.SetActive(isEnemyOnPoint);
		}

		/// <summary>
		/// Returns null and logs when no object or no capturable aspect matches; UpdatePointStatus
		/// then leaves the marker as it is.
		/// </summary>
		private ICapturableAspect FindPoint(GameObjectConfig pointConfig)
		{
			var gameObject = SharedSingletons.Game.ModeData.ObjectsContainer.GetFirstObjectByConfig(pointConfig);
			if (gameObject != null)
			{
				var point = gameObject.GetActiveAspect<ICapturableAspect>();

				if (point == null)
				{
					Debug.LogError("Can't find ICapturableAspect on gameObject = " + gameObject.gameObject?.name);
					enabled = false;
					return null;
				}

				return point;
			}

			Debug.LogError("Can't find point with config = " + pointConfig?.name);
			return null;
		}
	}
}
