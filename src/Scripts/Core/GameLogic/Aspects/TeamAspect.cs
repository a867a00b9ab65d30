/*
 * Holds the team a networked object belongs to and raises OnTeamChanged, with the owner, whenever
 * the Team property changes. The starting team comes from config. The network stream replaces it
 * on the initial snapshot, and in later updates when bit 1 of the mask is set. SetTeam and
 * StartAspect write the field directly and raise no event. Ally checks defer to the current game
 * mode's team rules.
 */
using System;
using Core;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameModes;
using Core.GameLogic.GameObjects;
using static Core.SharedSingletons;
using JetBrains.Annotations;
using UnityEngine.Networking;

namespace Scripts.Core.GameLogic.Aspects
{
    [NetworkAspectProcessor(new[]
    {
        GameObjectType.Unit,
        GameObjectType.Tower,
        GameObjectType.SceneObject,
        GameObjectType.Projectile,
        GameObjectType.Aura,
        GameObjectType.UserObject
    })]
    public class TeamAspect : BaseNetworkAspect, ITeamAspect
    {
        private TeamAspectConfig Config => GetConfig<TeamAspectConfig>();

        public Action<Team, IGameObject> OnTeamChanged { get; set; }
        
        public bool IsAlly(Team team) => Game.ModeData.TeamMode.IsAlly(Team, team);
        
        public Team Team
        {
            get { return currentTeam; }
            set
            {
                if (currentTeam != value)
                {
                    currentTeam = value;
                    OnTeamChanged?.Invoke(value, Owner);
                }
            }
        }

        public override void StartAspect()
        {
            currentTeam = Config.BaseTeam;
        }

        public override void Release()
        {
        }

        protected override void OnDeserializeAspect(NetworkReader reader, bool isInitialState)
        {
            if (isInitialState)
            {
                // Resetting to NotSetted first makes the next assignment fire OnTeamChanged even
                // when the incoming team equals the config start team, unless the incoming team is
                // NotSetted itself.
                Team = Team.NotSetted;
                Team = (Team)reader.ReadByte();
                isInit = true;
                isSetted = true;
                return;
            }

            var mask = reader.ReadByte();
            if (IsBitSerialized(teamAspectBit, mask))
            {
                Team = (Team) reader.ReadByte();
                isSetted = true;
            }
        }

        // Writes only the field, so OnTeamChanged subscribers are not told.
        public void SetTeam(Team team)
        {
            currentTeam = team;
        }

        private byte networkMask;

        private const byte teamAspectBit = 1;
        private Team currentTeam;
        private bool isInit;
        private bool isSetted;
    }
}
