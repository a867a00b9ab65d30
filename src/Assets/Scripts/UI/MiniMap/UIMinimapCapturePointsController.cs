/*
 * Connects the minimap capture point elements to the game mode. Update polls each frame until the
 * local user's team and the mode's capturable points exist. It then subscribes to every point's
 * capture and loss events, initializes each element, and disables itself so this setup runs once.
 * Each later event re-reads the user's team and refreshes all elements.
 */
using Core;
using Core.GameLogic;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.CaptureAspects;
using Core.GameLogic.GameModes;
using Core.GameLogic.GameObjects;
using JetBrains.Annotations;
using UnityEngine;
using Debug = Core.Debug;

namespace Assets.Scripts.UI.MiniMap
{
	public class UIMinimapCapturePointsController : MonoBehaviour
	{
		[SerializeField] private UIMiniMapCapturePoint[] uiMiniMapCapturePoints;
		private InGameMode modeData;
		/// <summary>
		/// Cached lazily because the game or mode may not exist yet; a null result is looked up
		/// again on the next access.
		/// </summary>
		private InGameMode ModeData
		{
			get
			{
				if (modeData == null)
				{
					modeData = SharedSingletons.Game?.ModeData;
				}
				return modeData;
			}
		}

		[UsedImplicitly]
		private void Update()
		{
			var userTeam = SharedSingletons.Game.InGameUsers?.LocalUser?.UserObject?.GetActiveAspect<ITeamAspect>()?.Team;
			if (userTeam == null)
			{
				return;
			}

			// Team0 faces Team1; any other team is given Team0 as its opponent.
			var oppositeTeam = userTeam == Team.Team0 ? Team.Team1 : Team.Team0;
			var points = ModeData?.CapturablePointsAspects;
			if (points == null || points.Length == 0)
			{
				return;
			}

			foreach (var point in points)
			{
				point.OnCaptured += OnPointCaptured;
				point.OnLoosed += OnPointLoosed;
			}

			foreach (var pointElement in uiMiniMapCapturePoints)
			{
				pointElement.InitializeElement(ModeData, userTeam.Value, oppositeTeam);
			}
			
			enabled = false;
		}

		private void OnPointLoosed(Team obj)
		{
			UpdatePoints();
		}

		private void OnPointCaptured(Team team, ICapturableAspect point)
		{
			UpdatePoints();
		}

		private void UpdatePoints()
		{
			var userTeam = SharedSingletons.Game.InGameUsers?.LocalUser?.UserObject?.GetActiveAspect<ITeamAspect>()?.Team;
			if (userTeam == null)
			{
				Debug.LogError("User team are null!");
				return;
			}
			var oppositeTeam = userTeam == Team.Team0 ? Team.Team1 : Team.Team0;

			foreach (var pointElement in uiMiniMapCapturePoints)
			{
				pointElement.UpdatePointStatus(ModeData, userTeam.Value, oppositeTeam);
			}
		}
	}
}
