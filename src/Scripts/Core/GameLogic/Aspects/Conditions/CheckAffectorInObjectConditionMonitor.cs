/*
 * Registers UpdateCondition with ConditionMonitorUpdateHelper instead of using events. The
 * overridden GetCondition returns false, so an update raises the change event only when the stored
 * value was true or the config sets ReactOnAllUpdates.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;

namespace Scripts.Core.GameLogic.Aspects.Conditions
{
	public class CheckAffectorInObjectConditionMonitor : ConditionMonitor<CheckAffectorInObjectConditionMonitorConfig>
	{
		public CheckAffectorInObjectConditionMonitor(CheckAffectorInObjectConditionMonitorConfig config) : base(config)
		{

		}

		public override bool GetCondition()
		{
			IReceiveAffectorAspect receiveAffectorAspect = Target?.GetActiveAspect<IReceiveAffectorAspect>();
			return false;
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
