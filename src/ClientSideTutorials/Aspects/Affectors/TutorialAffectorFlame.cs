/*
 * Damage-over-time affector that takes 10 health from its owner on each AffectorUpdate call during
 * a 5-unit lifetime, and shows a flame visual under the owner's transform.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Behaviours;
using Core.GameLogic.GameObjects;

namespace ClientSideTutorials.Aspects.Affectors
{
    public class TutorialAffectorFlame : TutorialAffector
    {
        private int damagePerTime = 10;
        private IHealthAspect healthAspect;

        public override void AffectorUpdate()
        {
            if (healthAspect != null)
            {
                healthAspect.DealDamage(damagePerTime);
            }
        }

        public override float AffectorLength()
        {
            return 5;
        }
        
        public override string EffectPath()
        {
            return "Skills/FlameEffect";
        }

        public override void InitializeAffector(IGameObject owner)
        {
            LifeTime = AffectorLength();

            if (owner != null)
            {
                healthAspect = owner.GetActiveAspect<IHealthAspect>();
                // Casts the owner to IHasTransform directly, so an owner without that interface
                // throws here; a null owner gets no health aspect and no visual.
                InitializeEffectObject(((IHasTransform)owner).transform);
            }
        }

        protected override void ReleaseAffector()
        {
            
        }
    }
}
