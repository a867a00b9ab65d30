/*
 * Specialises the affector base on FogRemoveAffectorConfig; the constructor passes the config up,
 * and the start, update and dispose overrides have empty bodies.
 */
using Core.FogOfWar;
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
	//FOG REMOVE AFFECTOR
	public class FogRemoveAffector : BaseAffector<FogRemoveAffectorConfig>
	{
		private Team forTeam;

		private Revealer revealer;

		public FogRemoveAffector(FogRemoveAffectorConfig config) : base(config)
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
