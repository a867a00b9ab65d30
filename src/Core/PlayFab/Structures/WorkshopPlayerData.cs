/*
 * Serializable workshop state for a player: level, experience and the entries currently in
 * production.
 */
using System;
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;
using Debug = Core.Debug;

namespace Core.PlayFab.Structures
{
    [Serializable]
    public class WorkshopPlayerData
    {
        [Serializable]
        public class InProductionItemInfo
        {
            public string ItemId;
            public string CatalogName;
            public int Amount;
            /// <summary>
            /// Both times are nullable, so an entry can exist without a start or ready time.
            /// </summary>
            public long? ReadyTime;
            public long? StartTime;
        }
        
        public int Level;
        public int Experience;
        /// <summary>
        /// Null when the source data has no progress entries.
        /// </summary>
        public InProductionItemInfo[] Progress;
    }
}
