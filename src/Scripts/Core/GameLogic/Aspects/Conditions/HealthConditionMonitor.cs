/*
 * Re-checks the config's condition whenever the target's active health aspect reports a health
 * change, ignoring the new value. With no target or health aspect, nothing is subscribed, and
 * unsubscribing looks the aspect up again.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;

namespace Scripts.Core.GameLogic.Aspects.Conditions
{
	public class HealthConditionMonitor : ConditionMonitor<HealthConditionMonitorConfig>
	{
		public HealthConditionMonitor(HealthConditionMonitorConfig config) : base(config)
		{

		}

		protected override void StartMonitoring()
		{
			var healthAspect = Target?.GetActiveAspect<IHealthAspect>();

			if(healthAspect != default(IHealthAspect))
			{
				healthAspect.OnHealthChange += OnHealthChange;
			}
		}

		protected override void StopMonitioring()
		{
			var healthAspect = Target?.GetActiveAspect<IHealthAspect>();

			if (healthAspect != default(IHealthAspect))
			{
				healthAspect.OnHealthChange -= OnHealthChange;
			}
		}

		private void OnHealthChange(float newHealth)
		{
			UpdateCondition();
		}
	}
}
