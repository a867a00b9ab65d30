/*
 * Reveals damage victims near the owner. Once all aspects have started, it subscribes to the
 * owner's deal-damage observer. Each hit on a victim within 20 units is then passed to ShowVictim
 * with the config's HideTimeAfterDamage. Release removes the subscription.
 */
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;

namespace Core.GameLogic.Aspects
{
    public class FogOfWarVictimRevealerAspect : BaseAspect, IFogOfWarVictimRevealerAspect
    {
        private FogOfWarVictimRevealerAspectConfig Config
        {
            get { return GetConfig<FogOfWarVictimRevealerAspectConfig>(); }
        }

        private const float REVIAL_RANGE = 20f;

        /// <summary>
        /// When the config is missing, it logs an error and returns before subscribing, so no
        /// reveals happen.
        /// </summary>
        public override void AllAspectsStarted()
        {
            if (Config == null)
            {
                Debug.LogError("Config not setted");
                return;
            }
        
             var damageObserver = Owner.GetActiveAspect<IDealDamageObserverAspect>();
             if (damageObserver != null)
             {
                 damageObserver.OnDealDamage += OnDealDamage;

            }
        }

        public override void Release()
        {
             var damageObserver = Owner.GetActiveAspect<IDealDamageObserverAspect>();
             if (damageObserver != null)
             {
                 damageObserver.OnDealDamage -= OnDealDamage;
             }
        }

        private void OnDealDamage(ContextFloatValue damage, IGameObject victim)
        {
            if (victim == null)
            {
                return;
            }

            // Hits on victims farther than REVIAL_RANGE from this transform are ignored; for
            // example, a victim 25 units away.
            if (MathHelper.IsPointOutsideDistance(transform.position, victim.Position, REVIAL_RANGE))
            {
                return;
            }

            ShowVictim(victim, Config.HideTimeAfterDamage);
        }

      
        public void ShowVictim(IGameObject target, float time)
        {
        }

        /// <summary>
        /// Swaps Team0 and Team1; any other team maps to Neutral.
        /// </summary>
        private Team GetEnemyTeam(Team ownerTeam)
        {
            if (ownerTeam == Team.Team0)
                return Team.Team1;
            if (ownerTeam == Team.Team1)
                return Team.Team0;
            return Team.Neutral;
        }
    }
}
