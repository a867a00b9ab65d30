/*
 * Melee damage module for the tutorial. Each swing goes through every target the tutorial
 * targeting controller holds. It damages those that are enemies, in range, inside the config's
 * angle from the owner's facing, and accepted by the targeting config. The owner gains a third of
 * the damage as rage per hit.
 */
using Core.GameLogic.Aspects;
using ClientSideTutorials.Aspects.ClientSideTutorials.Aspects;
using Core.GameLogic.GameObjects;
using UnityEngine;
using ClientSideTutorials.Scripts.Tutorial;
using Core.Visual.Particles;

namespace Core.GameLogic.Guns
{
	public class TutorialSwordDamageModule : GunDamageModule
	{
		private TutorialSwordDamageModuleConfig config;
		private ITeamAspect ownerTeam;

		public TutorialSwordDamageModule(TutorialSwordDamageModuleConfig config, IGun gun, IGameObject owner, float damageModificator) : base(config, gun, owner, damageModificator)
		{
			this.config = config;
			ownerTeam = owner.GetActiveAspect<ITeamAspect>();
		}

		public override void MakeShoot(Vector3 direction)
		{
			
			// The direction argument is ignored, and the swing always aims along the owner's face
			// direction.
			Vector3 firingDirection = Owner.GetActiveAspect<IFaceDirectionAspect>().FaceDirection;
			
			foreach ( var kv in TutorialTargetingController.Instance.GetTargets )
			{
				// Walking each list from the end keeps the indices still to visit valid if a
				// target is removed from its list while it is being damaged.
				for ( int i = kv.Value.Count - 1; i >= 0; --i )
				{
					TryDamageTarget(kv.Value[i], firingDirection );
				}
			}
		}
		
		private void TryDamageTarget( Core.GameLogic.GameObjects.IGameObject target, Vector3 firingDirection )
		{
			if (target.Equals(Owner))
			{
				return;
			}
        
			var targetTeamAspect = target.GetActiveAspect<ITeamAspect>();
			if (targetTeamAspect == null || targetTeamAspect.Team == ownerTeam.Team)
			{
				return;
			}
        
			if (MathHelper.IsPointOutsideDistance(Owner.Position, target.Position, DamageRange.CurrentValue))
			{
				return;
			}
			if (GunsHelper.GetAngleBetweenTargetAndFacingDirection(Owner, target, firingDirection) > config.DamageAngle)
			{
				return;
			}
			if (!ValidateTargetingConfig(target))
			{
				return;
			}
			
			var health = target.GetActiveAspect<IHealthAspect>();
			if ( health != null )
			{
				health.DealDamage( Damage );
			}
			
			// Rage goes to the owner once for each target that passes the checks, even if that
			// target has no health aspect.
			var tutorialRageAspect = ( TutorialRageAspect )Owner.GetActiveAspect<IRageAspect>();
			if ( tutorialRageAspect != null )
			{
				tutorialRageAspect.AddRage( Damage / 3 );
			}
		}
	}
}
