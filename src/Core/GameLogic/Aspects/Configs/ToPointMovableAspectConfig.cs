/*
 * Configures ToPointMovableAspect as an IMovableAspect with three floats for flying speed,
 * position update and a distance, each defaulting to 1.
 */
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "ToPointMovableAspectConfig", menuName = "Configs/AspectConfigs/MovableAspectConfigs/ToPointMovableAspectConfig")]
    [System.Serializable]
    public class ToPointMovableAspectConfig : AspectConfigBase<IMovableAspect, ToPointMovableAspect>
    {
        [SerializeField]
        public float FlyingSpeed = 1;

        [SerializeField]
        public float PositionUpdate = 1;

        [SerializeField]
        public float BadDistance = 1;
    }
}
