/*
 * Action config that copies a team between two objects found in the ProcessContext by the string
 * form of the integer From and To ids. If either object lacks an active ITeamAspect, an error is
 * logged and no team changes. Otherwise the To aspect's Team is set to the From aspect's Team.
 */
using System;
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
	[Serializable]
	[SerializeConfigInfo("Выставляет обьекту команду другого обьекта")]
	public class SetTeamObjectToObjectActionConfig : ActionConfig
	{
		[SerializeField]
		[SerializeFieldName("From", "Тот, чья тима будет взята")]
		[ShowObjectId]
		public int From;

		[SerializeField]
		[SerializeFieldName("To", "Тот кому будет выставлена новая тима")]
		[ShowObjectId]
		public int To;

		public override void Use(ProcessContext context)
		{
			// From = 3 looks up the context entry keyed "3"; a null result is handled by the check
			// below.
			var commonFromObject = context.Get<IGameObject>(From.ToString());
			var commonToObject = context.Get<IGameObject>(To.ToString());

			var fromTeam = commonFromObject?.GetActiveAspect<ITeamAspect>();
			var toTeam = commonToObject?.GetActiveAspect<ITeamAspect>();

			if (fromTeam == null || toTeam == null)
			{
				UnityEngine.Debug.LogError("Can't get team from any object!");
				return;
			}

			toTeam.Team = fromTeam.Team;
		}
	}
}
