using System;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Aspects.FireAspects;
using UnityEngine;

namespace ClientSideTutorials.Aspects
{
    /// <summary>
    /// Editor asset for TutorialFireControlAspect.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "TutorialFireControlAspectConfig", menuName = "Configs/AspectConfigs/FireAspectConfigs/TutorialFireControlAspectConfig")]
    public class TutorialFireControlAspectConfig : AspectConfigBase<IFireControlAspect, TutorialFireControlAspect>
    {
        /// <summary>
        /// When true, AllAspectsStarted subscribes the aspect to the tutorial attack joystick;
        /// otherwise it gets no joystick input.
        /// </summary>
        [SerializeField]
        public bool IsBelongsToUser;
    }
}
