/*
 * Periodically shows the reminder object, with its "Show" animation, when the local player's unit
 * is within maxDistanceToArea of the centre of a buildable area owned by the player's team.
 * CanCastUpdateLogic does nothing until Time.time reaches nextUpdateTime, and every path past that
 * check moves nextUpdateTime updateDelay seconds ahead. Area centres are computed into
 * buildableAreasPositions on the first run that finds any creatable areas, and are not recomputed
 * after that. The player's team is read once into userTeam.
 */
using System.Collections.Generic;
using Core;
using Core.GameLogic;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.BuildableObjects;
using Core.GameLogic.Data;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace InGameTutorialsAssistants.AbilityAssistants
{
	public class TowersAssistantLogic : AbilitiesTutorialAssistantSharedLogic
	{
		[SerializeField]
		private float updateDelay = 15;

		private float nextUpdateTime;

		[SerializeField]
		private Animator elementAnimator;

		[SerializeField]
		private float maxDistanceToArea = 25;

		private Team userTeam;

		private Dictionary<IBuildableAreaAspect, Vector3> buildableAreasPositions =
			new Dictionary<IBuildableAreaAspect, Vector3>();

		private void Awake()
		{
			nextUpdateTime = Time.time + updateDelay;
		}

		public override void CanCastUpdateLogic()
		{
			if (nextUpdateTime > Time.time)
			{
				return;
			}

			if (buildableAreasPositions.Count <= 0)
			{
				var areas = SharedSingletons.Game.ModeData.BuildableAreasController.CreatableAreas;

				if (areas.Count <= 0)
				{
					nextUpdateTime = Time.time + updateDelay;

					return;
				}

				foreach (var creatableArea in areas)
				{
					var originalMin = creatableArea.AreaCollider.bounds.min;
					var originalMax = creatableArea.AreaCollider.bounds.max;
					// Half the bounds size, so max minus it is the centre. For example, bounds min
					// (0,0,0) and max (10,4,6) give size (5,2,3) and a stored position of (5,2,3).
					var size = (originalMax - originalMin) / 2f;
					buildableAreasPositions.Add(creatableArea,
						new Vector3(originalMax.x - size.x, originalMax.y - size.y, originalMax.z - size.z));
				}
			}

			var user = SharedSingletons.Game.InGameUsers.LocalUser;

			var controlledUnit = user?.UserObject?.GetUserControlledUnit();

			if (controlledUnit == null)
			{
				nextUpdateTime = Time.time + updateDelay;

				return;
			}

			// Team.None means the team has not been read yet; after the first successful read the
			// cached value is reused.
			if (userTeam == Team.None)
			{
				var teamAspect = controlledUnit.GetActiveAspect<ITeamAspect>();

				if (teamAspect == null)
				{
					nextUpdateTime = Time.time + updateDelay;

					return;
				}

				userTeam = teamAspect.Team;
			}

			foreach (var buildableAreasPosition in buildableAreasPositions)
			{
				if (buildableAreasPosition.Key.TeamAspect.Team == userTeam &&
				    Vector3.Distance(controlledUnit.Position, buildableAreasPosition.Value) < maxDistanceToArea)
				{
					reminderObject.SetActive(true);
					// Layer -1 with normalized time 0 restarts the Show state from its beginning,
					// even if it is already playing.
					elementAnimator.Play("Show", -1, 0);
					nextUpdateTime = Time.time + updateDelay;

					return;
				}
			}

			nextUpdateTime = Time.time + updateDelay;
		}
	}
}
