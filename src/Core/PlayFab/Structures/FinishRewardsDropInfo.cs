/*
 * Reads the end-of-match drop info from a player's read-only data, deserializing the JSON stored
 * under the "ChestDrop" key.
 */
using System;
using System.Collections.Generic;
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;
using Debug = Core.Debug;

namespace Core.PlayFab.Structures
{
    [Serializable]
    public class FinishRewardsDropInfo
    {
        public int bestPlayer;
        public bool needDropSpecialChest;
        public int specialRewardsAmount;

        /// <summary>
        /// Never returns null. A missing key yields a default instance. A deserialization
        /// exception, a null result or a null dictionary (whose ContainsKey call throws inside the
        /// try) also falls back to a fresh instance with zero and false fields.
        /// </summary>
        public static FinishRewardsDropInfo GetFinishRewardDropInfo(Dictionary<string, UserDataRecord> readOnlyData)
        {
            FinishRewardsDropInfo result = null;
            try
            {
                result = readOnlyData.ContainsKey("ChestDrop")
                         ? PlayFabSimpleJson.DeserializeObject<FinishRewardsDropInfo>(readOnlyData["ChestDrop"].Value)
                         : new FinishRewardsDropInfo();
            }
            catch (Exception)
            {
            }

            return result ?? new FinishRewardsDropInfo();
        }
    }
}
