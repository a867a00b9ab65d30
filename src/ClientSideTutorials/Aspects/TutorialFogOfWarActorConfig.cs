using System;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace ClientSideTutorials.Aspects
{
    /// <summary>
    /// Editor asset that pairs IFogOfWarActorAspect with TutorialFogOfWarActorAspect and adds no
    /// settings of its own.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "TutorialFogOfWarActorConfig", menuName = "Configs/AspectConfigs/FogOfWar/TutorialFogOfWarActorConfig")]
    public class TutorialFogOfWarActorConfig : AspectConfigBase<IFogOfWarActorAspect, TutorialFogOfWarActorAspect>
    {
    }
}
