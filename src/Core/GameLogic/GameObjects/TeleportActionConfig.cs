/*
 * Action config that links two teleport objects found by sifters. It adds each object's trap
 * aspect, cast to PressureTrapAspect, to the other's DeactivatedTraps list. Each side is written
 * only when that side's own active ITrapAspect exists.
 */
using System;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.TrapAspects;
using Core.GameLogic.Behaviours;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
	/// <summary>
	/// тупо экшен для телепортов, чтобы синхранизировать их кулдауны
	/// </summary>
	[Serializable]
	[SerializeConfigInfo("тупо экшен для телепортов, чтобы синхранизировать их кулдауны")]
	public class TeleportActionConfig : ActionConfig
	{
		[SerializeField]
		[SerializeFieldName("Teleport", "телепорт, с которого мы телепортируемся на базу")]
		public ContextSiftterIGameObjectConfig Teleport;

		[SerializeField]
		[SerializeFieldName("TeleportBase", "телепорт, который на базе")]
		public ContextSiftterIGameObjectConfig TeleportToList;

		public override void Use(ProcessContext processContext)
		{
			var teleport = Teleport?.Evaluate(processContext);
			var teleportBase = TeleportToList?.Evaluate(processContext);
			var teleportTrap = teleport?.GetActiveAspect<ITrapAspect>();
			var teleportBaseTrap = teleportBase?.GetActiveAspect<ITrapAspect>();

			// When the other trap aspect is missing, the null-conditional Cast yields null, and
			// that null is what gets added.
			if (teleportTrap != null)
				teleportTrap.DeactivatedTraps.Add(teleportBaseTrap?.Cast<PressureTrapAspect>());
			if (teleportBaseTrap != null)
				teleportBaseTrap.DeactivatedTraps.Add(teleportTrap?.Cast<PressureTrapAspect>());
		}
	}
}
