/*
 * Packs sets of teams into a single byte bit mask and tests or unpacks teams from that mask. Each
 * team maps to a fixed bit index, and both the hash set and visibility dictionary forms use the
 * same layout.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Core.Matchmake;
using UnityHelpers;
using Random = System.Random;

namespace Core
{
    public static class TeamExtensions
    {
        /// <summary>
        /// Unmapped team values fall to bit 7 after logging, so they share one bit and cannot be
        /// told apart.
        /// </summary>
        private static int GetBitIndex(Team forTeam)
        {
            switch (forTeam)
            {
                case Team.NotSetted: return 0;
                case Team.Team0: return 1;
                case Team.Team1: return 2;
                case Team.Neutral: return 3;
                case Team.Observer: return 4;
                default:
                    Debug.LogError("miss bit index for team type!");
                    return 7;
            }
        }
        
        /// <summary>
        /// Example: {Team0, Neutral} gives (1&lt;&lt;1)|(1&lt;&lt;3) = 2+8 = 10. An empty set gives
        /// 0.
        /// </summary>
        public static byte SerializeHashSet(this HashSet<Team> hashSet)
        {
            int outputFlags = 0;
            foreach (var team in hashSet)
            {
                outputFlags = outputFlags | (1 << GetBitIndex(team));
            }
            return (byte)outputFlags;
        }
        
        public static void DeserializeHashSet(this HashSet<Team> hashSet, byte input)
        {
            // Rebuilds from the byte by testing every enum value. If bit 7 is set, every team
            // without its own bit is added.
            hashSet.Clear();
            foreach (Team team in Enum.GetValues(typeof(Team)))
            {
                if (input.SerializedVisibleDictionaryHasTeam(team))
                {
                    hashSet.Add(team);
                }
            }
        }

        public static bool SerializedHashSetHasTeam(this byte input, Team team)
        {
            var result = (input & (1 << GetBitIndex(team))) > 0;
            return result;
        }
        
        /// <summary>
        /// Only entries whose value is true set a bit, so false and absent teams read back the same
        /// way.
        /// </summary>
        public static byte SerializeVisibleDictionary(this Dictionary<Team, bool> hashSet)
        {
            int outputFlags = 0;
            foreach ((Team team, bool visible) in hashSet)
            {
                if (visible)
                {
                    outputFlags = outputFlags | (1 << GetBitIndex(team));
                }
            }
            return (byte)outputFlags;
        }
        
        public static bool SerializedVisibleDictionaryHasTeam(this byte input, Team team)
        {
            var result = (input & (1 << GetBitIndex(team))) > 0;
            return result;
        }
    }
}
