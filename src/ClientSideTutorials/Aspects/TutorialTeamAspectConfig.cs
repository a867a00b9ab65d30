/*
 * Editor-created asset that binds ITeamAspect to TutorialTeamAspect and supplies BaseTeam, the
 * team the aspect takes on in AllAspectsStarted.
 */
using System;
using Core;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;
using UnityEngine.UI;

namespace ClientSideTutorials.Aspects
{
    [Serializable]
    [CreateAssetMenu(fileName = "TutorialTeamAspectConfig", menuName = "Configs/AspectConfigs/TeamAspectConfigs/TutorialTeamAspectConfig")]
    public class TutorialTeamAspectConfig : AspectConfigBase<ITeamAspect, TutorialTeamAspect>
    {
        [SerializeField]
        public Team BaseTeam;
    }
}
