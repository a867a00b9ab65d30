/*
 * Declares per-user match data: money, player kills, deaths, and tower and reinforcement kills.
 * Callbacks report money changes and any change, and a method adds a frag based on object groups.
 */
using System;
using System.Collections.Generic;
using Core.Groups;

namespace Core.GameLogic.Aspects
{
    public interface IUserDataAspect : IAspect, IReleasable
    {
        int MoneyCount { get; set; }
        int PlayersKills { get; set; }
        int Death { get; set; }
        int TowersKills { get; set; }
        int ReinforcementsKills { get; set; }
        
        Action<int> OnMoneysCountChanged { get; set; }
        Action<IUserDataAspect> OnChange { get; set; }
        void AddFragToUserByGroups(List<ObjectGroup> objectGroups);
    }
}
