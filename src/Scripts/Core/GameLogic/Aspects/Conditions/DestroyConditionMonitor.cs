/*
 * Re-checks the config's condition when the target raises OnDestroyGameObject; with no target,
 * neither subscribing nor unsubscribing happens.
 */
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Scripts.Core.GameLogic.Aspects.Conditions
{
	public class DestroyConditionMonitor : ConditionMonitor<DestroyConditionMonitorConfig>
	{
		public DestroyConditionMonitor(DestroyConditionMonitorConfig config) : base(config)
		{
		}

		protected override void StartMonitoring()
		{
			if (Target != null)
			{
				Target.OnDestroyGameObject += OnDestroy;
			}
		}

		protected override void StopMonitioring()
		{
			if (Target != null)
			{
				Target.OnDestroyGameObject -= OnDestroy;
			}
		}

		private void OnDestroy(IGameObject whoDie)
		{
			UpdateCondition();
		}
	}
}
