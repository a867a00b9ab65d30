using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace ClientSideTutorials.Aspects
{
    /// <summary>
    /// Sweep settings of the tutorial turret: RotationAngles holds the two sweep ends (x, y) in
    /// degrees, RotationSpeed is degrees per second.
    /// </summary>
    [CreateAssetMenu(fileName = "TutorialAnimationWithoutMoveAspectConfig",
        menuName = "Configs/AspectConfigs/AnimationAspectConfigs/TutorialAnimationWithoutMoveAspectConfig")]
    [System.Serializable]
    public class TutorialAnimationWithoutMoveAspectConfig : AspectConfigBase<IAnimationMoveAspect, TutorialAnimationWithoutMoveAspect>
    {
        [SerializeField]
        public bool RotateWhileNotShooting = true;

        public Vector2 RotationAngles;

        public float RotationSpeed = 25;

        public bool IsAnimateVertical;
    }
}
