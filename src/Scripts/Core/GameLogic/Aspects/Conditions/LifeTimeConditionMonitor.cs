/*
 * Yields ValueWhenLife until the lifetime has passed and its negation afterwards, combined by AND
 * with the config's own condition, re-checked through ConditionMonitorUpdateHelper.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using System;
using UnityEngine;

namespace Scripts.Core.GameLogic.Aspects.Conditions
{
	public class LifeTimeConditionMonitor : ConditionMonitor<LifeTimeConditionMonitorConfig>
	{
		private float startTime;
		private ComplexFloatValue lifeTimeFloatValue = new ComplexFloatValue(1f);

		public LifeTimeConditionMonitor(LifeTimeConditionMonitorConfig config) : base(config)
		{
			this.startTime = Time.time;
		}

		public override bool GetCondition()
		{
			// With ValueWhenLife true and a lifetime of 2, at 1.5 seconds this gives the base
			// result, and at 3 seconds false.
			var curValue = Config.ValueWhenLife;
			return (Time.time - startTime < lifeTimeFloatValue.CurrentValue ? curValue : !curValue) && base.GetCondition();
		}

		/// <summary>
		/// Copies LifeTime into the config's LifeTimeData before building the value for RootOwner's
		/// user, then restarts the clock so time counts from monitoring start.
		/// </summary>
		protected override void StartMonitoring()
		{
			Config.LifeTimeData.BaseValue = Config.LifeTime;
			this.lifeTimeFloatValue.InitializeValue(this.Config.LifeTimeData, RootOwner.UserId);

			ConditionMonitorUpdateHelper.GetHelper().Subscribe(UpdateCondition, this);
			startTime = Time.time;
		}

		protected override void StopMonitioring()
		{
			this.lifeTimeFloatValue.Release();
			ConditionMonitorUpdateHelper.GetHelper().Unsubscribe(UpdateCondition, this);
		}
	}
}
