using System;
using Core.Factories;
using Core.GameLogic.GameObjects;

namespace Core.Visual.Particles
{
    /// <summary>
    /// A pooled particle effect (ParticleObject), reached through its proxy (ProxyParticleObject).
    /// </summary>
    public interface IParticleObject : IVisualTransform, IUseCache
    {
        event Action<IParticleObject> OnParticleDestroy;

        bool IsPlaying { get; }

        /// <summary>
        /// The game object that made this effect, if any.
        /// </summary>
        IGameObject CreatorParticle { get; set; }

        void Initialize(ParticleConfig config);
        ParticleConfig GetConfig();

        void Play();
        void Stop();
        void Clear();
        void Destroy();
    }
}
