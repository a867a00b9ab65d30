/*
 * An affector that is driven by an AddAffectorInAuraAffectorConfig. The constructor passes that
 * config to BaseAffector. The class overrides the base CustomStart, CustomUpdate and CustomDispose
 * hooks and adds protected StartAura and DisposeAura members.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.ComplexValue;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
	public class AddAffectorInAuraAffector : BaseAffector<AddAffectorInAuraAffectorConfig>
	{
		public AddAffectorInAuraAffector(AddAffectorInAuraAffectorConfig config) : base(config)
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

		protected void StartAura()
		{
		}
		protected void DisposeAura()
		{
		}
	}
}
