using System;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace ClientSideTutorials.Aspects
{
    /// <summary>
    /// Editor asset for TutorialFaceDirectionAspect.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "TutorialFaceDirectionAspectConfig", menuName = "Configs/AspectConfigs/FaceDirections/TutorialFaceDirectionAspectConfig")]
    public class TutorialFaceDirectionAspectConfig : AspectConfigBase<IFaceDirectionAspect, TutorialFaceDirectionAspect>
    {
        /// <summary>
        /// Turn rate; it is multiplied by frame time to give each frame's lerp fraction.
        /// </summary>
        [SerializeField] public float DirectionAngleSlerpSpeed = 15;
    }
}
