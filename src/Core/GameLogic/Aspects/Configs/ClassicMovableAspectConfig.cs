/*
 * Configures ClassicMovableAspect as an IMovableAspect implementation, with settings for rotation
 * and speed, NavMesh tolerances and extra animation sets that are looked up by key.
 */
using Core.ComplexValue;
using Core.Visual;
using Core.Visual.Particles;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "ClassicMovableAspect", menuName = "Configs/AspectConfigs/MovableAspectConfigs/ClassicMovableAspect")]
    [System.Serializable]
    public class ClassicMovableAspectConfig : AspectConfigBase<IMovableAspect, ClassicMovableAspect>
    {
        /// <summary>
        /// Serializable so that the CustomAnimationsSet array below can be edited in the inspector,
        /// with a string Key paired to each animation set.
        /// </summary>
        [System.Serializable]
        public struct CustomAnimation
        {
            public string Key;

            public SimpleAnimationsSetConfig AnimationSet;
        }

        [SerializeField]
        public float MovementRotationSpeed;

        /// <summary>
        /// This is a ComplexFloatData rather than a plain float, so the asset supplies only
        /// BaseValue: 3 here and 10 for MaxSpeed below.
        /// </summary>
        [SerializeField]
        public ComplexFloatData MovementSpeed = new ComplexFloatData()
        {
            BaseValue = 3f
        };

        [SerializeField]
        public ComplexFloatData MaxSpeed = new ComplexFloatData()
        {
            BaseValue = 10f
        };

        [SerializeField]
        public float NavMeshStoppingDistance = 1.0f;

        /// <summary>
        /// Sits beside NavMeshStoppingDistance, which defaults to 1, and defaults to 5.
        /// </summary>
        [SerializeField]
        public float NavMeshMaxSampleRange = 5f;

        /// <summary>
        /// Starts as an empty array rather than null, so an asset with no custom animations still
        /// has a usable array.
        /// </summary>
        [SerializeField]
        public CustomAnimation[] CustomAnimationsSet = new CustomAnimation[] { };

    }
}
