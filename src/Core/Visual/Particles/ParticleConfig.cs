/*
 * Asset that holds one ParticleOptions value and spawns particle objects from it through the
 * shared particles factory, either at a world pose or attached to a visual parent.
 */
using System;
using Core.Configs;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Behaviours;
using Core.GameLogic.GameObjects;
using Core.Visual.Animations;
using UnityEngine;

namespace Core.Visual.Particles
{
    /// <summary>
    /// Конфиг партиклов. Editable on client side.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "ParticleConfig", menuName = "Configs/Visual/BaseParticleConfig")]
    [GameLogic.Aspects.SerializeConfigInfo("Конфиг партиклов, редактируется на клиенте.")]
    public class ParticleConfig : UnionConfig, IHasInstanceID
    {
        [JetBrains.Annotations.UsedImplicitly, SerializeField]
        ParticleOptions defaultParticle;

        public ParticleOptions GetParticleOptions()
        {
            return defaultParticle;
        }

        /// <summary>
        /// Creates the object at the given pose with the default creation type. creatorParticle is
        /// passed on to the factory, and userId defaults to -1.
        /// </summary>
        public IParticleObject SimpleCreateParticleObject(Vector3 position, Quaternion rotation, IGameObject creatorParticle = null, short userId = -1)
        {
            return SharedSingletons.Game.Factories.ParticlesFactory.CreateObject(position, rotation, Core.Factories.ParticleFabricCreationType.Default, this, userId, null, creatorParticle);
        }

        public IParticleObject SimpleCreateParticleObject(IVisualTransform parent, IGameObject creatorParticle = null, short userId = -1)
        {
            // A null parent is logged and returns null without creating anything.
            if (parent == null)
            {
                Debug.LogError("You try create new particle when parent = null");
                return null;
            }

            // The new object starts at the parent's pose and is then attached to it via
            // VisualTransformHelper, with this config passed along.
            IParticleObject particleObject = SharedSingletons.Game.Factories.ParticlesFactory.CreateObject(parent.transform.position, parent.transform.rotation, Core.Factories.ParticleFabricCreationType.Default, this, userId, null, creatorParticle);
            VisualTransformHelper.AddChild(parent, particleObject, this);
        
            return particleObject;
        }

        /// <summary>
        /// Explicit interface member that forwards to Unity's own instance id for this asset.
        /// </summary>
        int IHasInstanceID.GetInstanceID()
        {
            return base.GetInstanceID();
        }
    }
}
