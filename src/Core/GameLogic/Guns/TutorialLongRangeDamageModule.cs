/*
 * Hitscan damage module for tutorial ranged guns. It spreads the shot direction and casts a ray.
 * It damages the object the ray returns if that object is on another team, then gives the shooter
 * rage worth a third of the damage.
 */
using ClientSideTutorials.Aspects.ClientSideTutorials.Aspects;
using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;
using Core.Visual.Particles;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    public class TutorialLongRangeDamageModule : GunDamageModule
    {
        private TutorialLongRangeDamageModuleConfig config;
        /// <summary>
        /// Read once at construction; each shot compares this aspect's current Team with the
        /// target's.
        /// </summary>
        private ITeamAspect ownerTeam;

        public TutorialLongRangeDamageModule(TutorialLongRangeDamageModuleConfig config, IGun gun, IGameObject owner, float damageModificator) : base(config, gun, owner, damageModificator)
        {
            this.config = config;
            ownerTeam = owner.GetActiveAspect<ITeamAspect>();
        }

        public override void MakeShoot( Vector3 direction )
        {
            direction = MathHelper.SpreadHoriontal( direction, config.SpreadAngle );
            var raycasted = GetRaycastResult( direction );
            if ( raycasted )
            {
                var gameObjectentity = raycasted.GetComponent<IGameObject>();
                // Skips hits with no IGameObject component and hits on the shooter itself.
                if ( gameObjectentity != null && gameObjectentity != Owner)
                {
                    var teamAspect = gameObjectentity.GetActiveAspect<ITeamAspect>();
                    if ( teamAspect != null )
                    {
                        if ( teamAspect.Team != ownerTeam.Team )
                        {
                            var health = gameObjectentity.GetActiveAspect<IHealthAspect>();
                            if ( health != null ) 
                            {
                                health.DealDamage( Damage );
                            }
                            // The explicit cast needs the owner's rage aspect to be a
                            // TutorialRageAspect or absent; a null aspect stays null. Rage is
                            // added even when the target has no health aspect, so 30 damage adds
                            // 10 rage.
                            var tutorialRageAspect = (TutorialRageAspect)Owner.GetActiveAspect<IRageAspect>();
                            if (tutorialRageAspect != null )
                            {
                                tutorialRageAspect.AddRage(Damage/3);
                            }
                        }
                    }
                }
            }
        }
    }
}
