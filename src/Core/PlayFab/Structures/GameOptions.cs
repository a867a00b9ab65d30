/*
 * Game option values: an integer open time for CP rooms and an integer level per match type, keyed
 * by string.
 */
using System.Collections.Generic;
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;
using Debug = Core.Debug;

namespace Core.PlayFab.Structures
{
    public class GameOptions
    {
        public int CPRoomOpenTime;
        
        /// <summary>
        /// Null if the source data has no such entry, since there is no initializer.
        /// </summary>
        public Dictionary<string, int> MatchTypesLevels;
    }
}
