/*
 * Team membership for tutorial units. AllAspectsStarted applies the config's BaseTeam, and the
 * Team setter raises OnTeamChanged with the new team and owner only when the value changes. IsAlly
 * is a plain equality test against the current team.
 */
using System;
using Core;
using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.Networking;

namespace ClientSideTutorials.Aspects
{
    public class TutorialTeamAspect : BaseAspect, ITeamAspect
    {
        public Action<Team, IGameObject> OnTeamChanged { get; set; }

        private Team currentTeam;
        private TutorialTeamAspectConfig Config => GetConfig<TutorialTeamAspectConfig>();
        
        public override void Release()
        {
            
        }

        public void OnDeserialize(NetworkReader networkReader, bool isInitialState)
        {
        
        }

        public bool IsAlly(Team team)
        {
            return this.Team == team;
        }
        
        public Team Team
        {
            get { return currentTeam; }
            set
            {
                // Repeated sets fire no event, so if BaseTeam equals the field's default value,
                // AllAspectsStarted raises none.
                if (currentTeam == value) return;
                currentTeam = value;
                OnTeamChanged?.Invoke(value, Owner);
            }
        }
        
        public override void AllAspectsStarted()
        {
            this.Team = Config.BaseTeam;
        }
    }
}
