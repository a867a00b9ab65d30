using System;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;
using UnityHelpers;
using ClientSideTutorials.Aspects;

namespace ClientSideTutorials.Aspects
{
    /// <summary>
    /// Editor asset giving the starting and maximum health that TutorialHealthAspect reads in
    /// StartAspect.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "TutorialHealthAspectConfig", menuName = "Configs/AspectConfigs/HealthAspectConfigs/TutorialHealthAspectConfig")]
    public class TutorialHealthAspectConfig : AspectConfigBase<IHealthAspect, TutorialHealthAspect>
    {
        [SerializeField]
        public float MaxHealth;
        /// <summary>
        /// TutorialHealthAspect never reads this flag, so damage still lowers health when it is
        /// set.
        /// </summary>
        [SerializeField]
        public bool IsInvincible;
    }
}
