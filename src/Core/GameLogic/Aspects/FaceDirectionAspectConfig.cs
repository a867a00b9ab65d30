/*
 * Serialized settings asset for FaceDirectionAspect; RotateFaceDirection multiplies
 * DirectionAngleSlerpSpeed by frame time to size each turning step.
 */
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    [CreateAssetMenu(fileName = "FaceDirectionAspectConfig", menuName = "Configs/AspectConfigs/FaceDirections/FaceDirectionAspectConfig")]
    [System.Serializable]
    public class FaceDirectionAspectConfig : AspectConfigBase<IFaceDirectionAspect, FaceDirectionAspect>
    {
        [SerializeField]
        public float DirectionSyncDelay = 0.1f;
        [SerializeField]
        public float DirectionAngleSlerpSpeed = 15.0f;
        public bool PreventStrafe;
    }
}
