using Core.GameLogic.Aspects.BuildableObjects;
using Core.GameLogic.Aspects.BuildableObjects.Towers;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Aspects.Configs.CaptureConfigs.Towers
{
    /// <summary>
    /// A buildable tower; FinishBuildClip, when set, plays once the tower is fully built.
    /// </summary>
    [CreateAssetMenu(menuName = "Configs/AspectConfigs/BuildableObjects/BuildableTowerAspect",
        fileName = "BuildableTowerAspect")]
    [System.Serializable]
    public class BuildableTowerAspectConfig : AspectConfigBase<IBuildableObjectAspect, BuildableTowerAspect>
    {
        public AudioClip FinishBuildClip;
    }
}
