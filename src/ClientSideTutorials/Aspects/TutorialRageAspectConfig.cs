/*
 * Editor-created asset that pairs IRageAspect with TutorialRageAspect. MaxRage seeds the aspect's
 * MaxRage, and IsPlayer makes the aspect register its owner with the tutorial abilities
 * controller.
 */
using System;
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using ClientSideTutorials.Aspects.ClientSideTutorials.Aspects;
using UnityEngine;
using UnityEngine.UI;

namespace ClientSideTutorials.Aspects
{
    [Serializable]
    [CreateAssetMenu(fileName = "TutorialRageAspectConfig", menuName = "Configs/AspectConfigs/RageAspectConfigs/TutorialRageAspectConfig")]
    public class TutorialRageAspectConfig : AspectConfigBase<IRageAspect, TutorialRageAspect>
    {
        [SerializeField] public float MaxRage;
        [SerializeField] public bool IsPlayer;
    }
}
