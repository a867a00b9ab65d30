using System;
using Core.Matchmaking;
using UnityEngine;
using Core.TargetingSystem;

namespace Core.CohortsSettings {
  [Serializable]
  public class Cohort {
    [SerializeField] public string    Name;
    /// <summary>
    /// Level and rank ranges live on the same cohort so they can be matched in one lookup.
    /// </summary>
    [SerializeField] public int       MinLevel;
    [SerializeField] public int       MaxLevel;
    /// <summary>
    /// #LadderLogic n1:
    /// we use one cohorts for levels and ranks so that we can release different number of cohorts for levels and ranks
    /// </summary>
    [SerializeField] public int       MinRank;
    /// <summary>
    /// #LadderLogic n1
    /// </summary>
    [SerializeField] public int       MaxRank;
    [SerializeField] public MatchType[] Types;

    [SerializeField] public bool PlayVsBotsInOneTeam;
    [SerializeField] public bool AllowBotsAggroToPlayers;
    
    public bool GenerateClothes = true;
    /// <summary>
    /// Number of real users placed together on one team in this cohort.
    /// </summary>
    [SerializeField] public int OneTeamUsersCount = 2;
  }
}
