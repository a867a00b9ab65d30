/*
 * Re-checks the config's condition when the target's active death aspect raises OnDeath, ignoring
 * who died, the killer and the corpse type. With no target or death aspect, nothing is subscribed
 * and unsubscribing does nothing.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Scripts.Core.GameLogic.Aspects.Conditions
{
	public class DeathConditionMonitor : ConditionMonitor<DeathConditionMonitorConfig>
	{
		public DeathConditionMonitor(DeathConditionMonitorConfig config) : base(config)
		{
		}

		protected override void StartMonitoring()
		{
			var deathAspect = Target?.GetActiveAspect<IDeathAspect>();
			if (deathAspect != null)
			{
				deathAspect.OnDeath += OnDeath;
			}
		}

		protected override void StopMonitioring()
		{
			var deathAspect = Target?.GetActiveAspect<IDeathAspect>();
			if (deathAspect != null)
			{
				deathAspect.OnDeath -= OnDeath;
			}
		}

		private void OnDeath(IGameObject whoDie, IGameObject killer, CorpseType corpseType)
		{
			UpdateCondition();
		}
	}
}
