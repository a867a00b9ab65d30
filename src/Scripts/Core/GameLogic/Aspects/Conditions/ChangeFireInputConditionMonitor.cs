/*
 * Re-checks the config's condition each time the target's active control aspect reports a
 * fire-input change, ignoring the input value itself. If the target or its control aspect is
 * missing at start, nothing is subscribed.
 */
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using ControlAspects = Core.GameLogic.Aspects.ControlAspects;

namespace Scripts.Core.GameLogic.Aspects.Conditions
{
	public class ChangeFireInputConditionMonitor : ConditionMonitor<ChangeFireInputConditionMonitorConfig>
	{
		public ChangeFireInputConditionMonitor(ChangeFireInputConditionMonitorConfig config) : base(config)
		{

		}

		protected override void StartMonitoring()
		{
			var controlAspect = Target?.GetActiveAspect<ControlAspects.IControlAspect>();

			if(controlAspect == default(ControlAspects.IControlAspect))
			{
				return;
			}

			controlAspect.OnChangeFireInput += OnChangeFireInput;
		}

		/// <summary>
		/// Looks the aspect up again instead of keeping it, so it unsubscribes from whichever
		/// control aspect is active at this point.
		/// </summary>
		protected override void StopMonitioring()
		{
			var controlAspect = Target?.GetActiveAspect<ControlAspects.IControlAspect>();

			if (controlAspect == default(ControlAspects.IControlAspect))
			{
				return;
			}

			controlAspect.OnChangeFireInput -= OnChangeFireInput;
		}

		private void OnChangeFireInput(bool value)
		{
			this.UpdateCondition();
		}
	}
}
