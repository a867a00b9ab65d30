/*
 * Editor-created asset that binds IReceiveAffectorAspect to TutorialReceiveAffectorsAspect. It has
 * no settings of its own, since the aspect keeps its tick rate and affector lengths in code.
 */
using System;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using ClientSideTutorials.Aspects.ClientSideTutorials.Aspects;
using UnityEngine;
using UnityEngine.UI;

namespace ClientSideTutorials.Aspects
{
    [Serializable]
    [CreateAssetMenu(fileName = "TutorialReceiveAffectorsConfig",
        menuName = "Configs/AspectConfigs/ReceiveAffectorAspectsConfigs/TutorialReceiveAffectorsConfig")]
    public class TutorialReceiveAffectorsConfig : AspectConfigBase<IReceiveAffectorAspect, TutorialReceiveAffectorsAspect>
    {
    }
}
