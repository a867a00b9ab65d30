using System;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;
using UnityHelpers;

namespace ClientSideTutorials.Aspects
{
    /// <summary>
    /// Editor asset that pairs IDeathAspect with TutorialDeathAspect; it declares no settings
    /// beyond what AspectConfigBase provides.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "TutorialDeathAspectConfig", menuName = "Configs/AspectConfigs/DeathAspectConfigs/TutorialDeathAspectConfig")]
    public class TutorialDeathAspectConfig : AspectConfigBase<IDeathAspect, TutorialDeathAspect>
    {
    }
}
