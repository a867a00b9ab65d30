using System;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.BuildableObjects;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace ClientSideTutorials.Aspects
{
    /// <summary>
    /// Editor asset for the tutorial buildable tower. TutorialBuildableTowerAspect reads
    /// CreationTime, the build time in seconds; DecreathHealthPercentage is not read by it.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "TutorialBuildableTowerAspectConfig", menuName = "Configs/AspectConfigs/BuildableObjects/TutorialBuildableTowerAspectConfig")]
    public class TutorialBuildableTowerAspectConfig : AspectConfigBase<IBuildableObjectAspect, TutorialBuildableTowerAspect>
    {
        [SerializeField]
        public float CreationTime;
        [SerializeField]
        public float DecreathHealthPercentage;
    }
}
