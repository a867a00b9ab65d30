/*
 * Describes a particle effect to spawn at a transform, with offsets for position and rotation.
 * CreateParticles logs an error and returns null when ParticlesConfig is missing. Otherwise it
 * builds a position and rotation from the transform through GetPosition and GetRotation and passes
 * them, with creator and userId, to SimpleCreateParticleObject.
 */
using Core.GameLogic.GameObjects;
using Core.Visual.Particles;
using UnityEngine;
using UnityEngine.Serialization;

namespace Core.GameLogic.Aspects.Configs
{
    [System.Serializable]
    public partial class OffsetedParticleObject
    {
        /// <summary>
        /// Unity stores enums as their integer values, so 0 and 10 must stay fixed or saved assets
        /// change meaning.
        /// </summary>
        public enum RotationType
        {
            RELATIVE = 0,
            ABSOLUTE = 10,
        }

        [FormerlySerializedAs("OnDeathParticle")]
        [SerializeField]
        public ParticleConfig ParticlesConfig;
        
        public RotationType CustomRotationType;
        
        /// <summary>
        /// Callers must handle a null result, which comes back when ParticlesConfig is unset and
        /// the error, naming the transform, is logged.
        /// </summary>
        public IParticleObject CreateParticles(Transform transform, short userId, IGameObject creator)
        {
            if (ParticlesConfig == null)
            {
                Debug.LogErrorVisuals("Нулевой партикл конфиг в хер пойми ком. Трансформ: " + transform?.name);
                return null;
            }

            return ParticlesConfig.SimpleCreateParticleObject(GetPosition(transform), GetRotation(transform), creator, userId);
        }

        private Vector3 GetPosition(Transform transform)
        {
            // The offset is added to the world position along world axes, so it does not rotate
            // with the transform.
            return transform.position + CustomPositionOffset;
        }

        private Quaternion GetRotation(Transform transform)
        {
            // RELATIVE adds the offset to local Euler angles: a local yaw of 90 with offset
            // (0,45,0) gives Euler(0,135,0). ABSOLUTE ignores the transform, and any other stored
            // value yields identity.
            switch (CustomRotationType)
            {
                case RotationType.RELATIVE:
                    return Quaternion.Euler( transform.localEulerAngles + CustomRotationOffset);
                case RotationType.ABSOLUTE :
                    return Quaternion.Euler(CustomRotationOffset);
                default:
                    return Quaternion.identity;
            }
        }
    }
}
