/*
 * Components that adjust a particle system according to the object that created it.
 * ParticleObject.Play assigns the creator to each one it finds, and the setter at once calls the
 * subclass hook. ParticleColorTeam uses that hook to pick a start colour from the creator's team.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Visual.Particles
{		
    public abstract class ParticleChangeProperty : MonoBehaviour, IParticleChangeProperty
    {
        protected ParticleSystem Particle;
        IGameObject creatorObject;
        public IGameObject CreatorObject
        {
            get
            {
                return creatorObject;
            }
            set
            {
                creatorObject = value;
                SetCreatorObject();
            }
        }
        /// <summary>
        /// Caches the ParticleSystem that the hook uses, so the creator must not be assigned before
        /// Awake has run.
        /// </summary>
        public void Awake()
        {
            Particle = GetComponent<ParticleSystem>();
        }
        protected abstract void SetCreatorObject();
    }

    public class ParticleColorTeam : ParticleChangeProperty
    {

        public Color Team0;
        public Color Team1;
        Team team;
        protected override void SetCreatorObject()
        {
            // A null creator, or one without a team aspect, leaves the colour unchanged.
            if (CreatorObject != null && CreatorObject.IHaveAspect<ITeamAspect>())
            {
                team = CreatorObject.GetUserObject().GetActiveAspect<ITeamAspect>().Team;
                // MainModule is a struct, but its setters write through to the particle system, so
                // assigning on this local copy takes effect.
                var mainModule = Particle.main;
                switch (team)
                {
                    case Team.Team0:
                        {
                            mainModule.startColor = Team0;
                            break;
                        }
                    case Team.Team1:
                        {
                            mainModule.startColor = Team1;
                            break;
                        }
                    default:
                        {
                            mainModule.startColor = Team0;
                            break;
                        }
                }
            }
        }
    }
}
