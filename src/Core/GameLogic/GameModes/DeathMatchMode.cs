/*
 * Death-match mode that reports MatchType.DeathMatch and holds a serialized water controller and
 * bush nodes; ModeConfig can only be assigned inside this class.
 */
using Core.GameLogic.AI;
using Core.GameLogic.Configs;
using Core.GameLogic.GameModes.DeathMatch;
using Core.Matchmaking;
using UnityEngine;

namespace Core.GameLogic.GameModes
{
    public class DeathMatchMode : InGameMode
    {
        public DeathMatchGameModeConfig ModeConfig { get; private set; }
        [SerializeField] public CollectedWaterController WaterController;
        [SerializeField] public BushNode[] BushesTransforms;

        public override MatchType MatchType => MatchType.DeathMatch;
    }
}
