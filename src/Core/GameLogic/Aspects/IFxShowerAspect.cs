using System.Collections.Generic;
using Core.Visual;
using Core.Visual.Particles;

namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Plays particle effects on the owner, one instance per config, and hands those marked for it
    /// over to the owner's corpse.
    /// </summary>
    public interface IFxShowerAspect : IAspect
    {
        /// <summary>
        /// Without restart a particle that is still playing is left as it is.
        /// </summary>
        void ShowFx(ParticleConfig particleConfig, bool restart = false);
        void DisposeFx(ParticleConfig particleConfig);
        List<IParticleObject> DetachCorpseParticles(IVisualTransform corpseTransform);
    }
}
