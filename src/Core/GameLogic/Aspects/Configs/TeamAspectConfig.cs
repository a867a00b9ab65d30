/*
 * Configures TeamAspect for ITeamAspect with the Team the object starts in.
 */
using Scripts.Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "TeamAspect", menuName = "Configs/AspectConfigs/TeamAspectConfigs/BaseTeamAspect")]
    [System.Serializable]
    public class TeamAspectConfig : AspectConfigBase<ITeamAspect, TeamAspect>
    {
        [SerializeField]
        public Team BaseTeam;
    }
}
