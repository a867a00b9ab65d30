/*
 * Water defence game mode that exposes its inspector-set tick controller and flag reaction
 * blockers, and reports MatchType.WaterDefence.
 */
using Core.GameLogic.Configs;
using Core.GameLogic.GameModes.UsersData;
using Core.Matchmaking;
using UnityEngine;

namespace Core.GameLogic.GameModes
{
    public class WaterDefenceMode : InGameMode
    {
        [SerializeField] public WaterDefence.WaterTicksController WaterTicksController;

        [SerializeField] public FlagReactionBlockers[] ReactionAreaBlockAreaAspects;

        public WaterDefenceGameModeConfig ModeConfig { get; private set; }
        public override MatchType MatchType => MatchType.WaterDefence;
    }
}
