/*
 * Has no events of its own: it registers UpdateCondition with ConditionMonitorUpdateHelper, so the
 * config's condition is re-checked on the helper's schedule.
 */
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Scripts.Core.GameLogic.Aspects.Conditions
{
	public class RegularConditionMonitor : ConditionMonitor<RegularConditionMonitorConfig>
	{
		public RegularConditionMonitor(RegularConditionMonitorConfig config) : base(config)
		{
			
		}

		protected override void StartMonitoring()
		{
			ConditionMonitorUpdateHelper.GetHelper().Subscribe(UpdateCondition, this);
		}

		protected override void StopMonitioring()
		{
			ConditionMonitorUpdateHelper.GetHelper().Unsubscribe(UpdateCondition, this);
		}
	}
}
