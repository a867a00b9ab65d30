/*
 * Holds chest definitions parsed from PlayFab title data, and the user's own chest state from user
 * read-only data, in a static instance. UpdateUsersChestsInfo rebuilds the instance from the title
 * data but keeps the user chests already parsed. It then subscribes once to read-only data updates
 * and parses them right away. Lookups by id prefer the user's copy over the definition, and
 * OnChestsParsed fires after each user-data pass, even when that data is absent.
 */
using System;
using Newtonsoft.Json;
using SolleTia.BackEnd;
using PlayFab.Json;
using UnityEngine;
using UnityHelpers.NetworkExtension;

namespace Core.Shared.ChestsAndTokens
{
    public class TokensChestsController
    {
        public const string FightTokenId = "fightChest";
        public const string VictoryTokenId = "victoryChest";
        private static TokensChestsController instance;
        public TokensChest[] chests;
        public TokensChest[] usersChests;
        public static Action OnChestsParsed;
        private DateTime unixDate = new DateTime(1970, 1, 1);
        
        
        public static TokensChestsController Instance
        {
            get
            {
                if (instance== null)
                {
                    // Only logs; the getter still returns null.
                    Debug.LogError("Instance are null!!!");
                }

                return instance;
            }
        }
        public static void Initialize(string playFabData)
        {
            instance = Deserialize(playFabData);
        }
        
        public static TokensChestsController Deserialize(string playFabData)
        {
            return PlayFabSimpleJson.DeserializeObject<TokensChestsController>(playFabData);
        }
        
        public static void UpdateUsersChestsInfo()
        {
            var data = PlayFabTitleDataCtrl.GetTitleDataValue<JsonObject>("chestsWithTokensInfo");
            
            // Missing title data leaves the existing instance untouched.
            if (data == null)
                return;
            // Initialize replaces the instance, so the user chests are saved first and restored
            // afterwards.
            TokensChest[] users = null;
            if (instance?.usersChests != null)
            {
                users = instance.usersChests;
            }
            
            Initialize(data.ToString());
            if (instance != null)
            {
                if (users != null)
                {
                    instance.usersChests = users;
                }

                // Removing before adding keeps exactly one subscription across repeated calls.
                PlayFabUserInfoCtrl.onUpdateReadOnlyData -= OnUpdateReadOnlyData;
                PlayFabUserInfoCtrl.onUpdateReadOnlyData += OnUpdateReadOnlyData;
                OnUpdateReadOnlyData();
            }
        }

        private static void OnUpdateReadOnlyData()
        {
            if (!PlayFabUserInfoCtrl.userReadOnlyData.ContainsKey("chestsInfo"))
            {
                OnChestsParsed?.Invoke();
                return;
            }

            if (instance == null)
            {
                // Created when title data has never been parsed; chests stays null in that case.
                instance = new TokensChestsController();
            }
            // User data has the same JSON shape as title data, and its chests array becomes
            // usersChests.
            instance.usersChests = Deserialize(PlayFabUserInfoCtrl.userReadOnlyData["chestsInfo"].Value).chests;
            OnChestsParsed?.Invoke();
        }
        
        public TokensChest GetUserChestById(string id)
        {
            if (usersChests != null)
            {
                foreach (var chest in usersChests)
                {
                    if (chest.id == id)
                    {
                        return chest;
                    }
                }
            }

            // Falls back to the title definition object itself. Example: an id found only here is
            // returned from chests, not from usersChests.
            foreach (var chest in chests)
            {
                if (chest.id == id)
                {
                    return chest;
                }
            }
            return null;
        }

        public void UpdateUserChestsCount(string chestId, int count)
        {
            // The id must resolve; a chest found only in the definitions has its count written
            // onto that shared definition object.
            GetUserChestById(chestId).currentCount = count;
            OnChestsParsed?.Invoke();
        }
    }
}
