/*
 * Specialises the affector base on MonsterHealAffectorConfig; the constructor passes the config
 * up, and the start, dispose and update overrides have empty bodies.
 */
using Core.GameLogic.Aspects;
using UnityEngine;
using Core.ComplexValue;

namespace Core.GameLogic.GameObjects
{
	//Monster HEAL AFFECTOR
	public class MonsterHealAffector : BaseAffector<MonsterHealAffectorConfig>
	{
		private IHealthAspect healthAspect;

		private float nextHealTime;

		public MonsterHealAffector(MonsterHealAffectorConfig config) : base(config)
		{
		}

		protected override void CustomStart()
		{
		}

		protected override void CustomDispose()
		{
			
		}

		protected override void CustomUpdate()
		{
		}
	}
}
