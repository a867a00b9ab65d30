/*
 * Action config that copies the team of one object onto another, both chosen by sifters. Use takes
 * each evaluated object's active ITeamAspect and assigns the source Team to the destination. If
 * either aspect is missing, it logs an error and changes nothing.
 */
using System;
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
	[Serializable]
	[SerializeConfigInfo("Выставляет обьекту команду другого обьекта")]
	public class SetTeamFromObjectActionConfig : ActionConfig
	{
		[SerializeField]
		[SerializeFieldName("Siftter From", "Сифтер обьекта чья команда будет взята")]
		public ContextSiftterIGameObjectConfig From;

		[SerializeField]
		[SerializeFieldName("Siftter To", "Сифтер обьекта кому будет выставлена новая команда")]
		public ContextSiftterIGameObjectConfig To;

		public override void Use(ProcessContext context)
		{
			var commonFromObject = From.Evaluate(context);
			var commonToObject = To.Evaluate(context);

			// Null-conditional access turns a null sifter result into a null aspect, which the
			// check below catches.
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
