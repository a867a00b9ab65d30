/*
 * An affector built from an AddAffectorOnDealHealingAffectorConfig, which the constructor hands to
 * BaseAffector. It overrides the base CustomStart, CustomUpdate and CustomDispose hooks.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
	public class AddAffectorOnDealHealingAffector : BaseAffector<AddAffectorOnDealHealingAffectorConfig>
	{
		public AddAffectorOnDealHealingAffector(AddAffectorOnDealHealingAffectorConfig config) : base(config)
		{
		}

		protected override void CustomStart()
		{

		}

		protected override void CustomUpdate()
		{

		}

		protected override void CustomDispose()
		{
			
		}

	}
}
