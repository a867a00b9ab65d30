/*
 * Builds a PlayFab CurrentGamesRequest that asks for games of every game mode in the US East
 * region, for the client's configured build version, filtered by the given tags.
 */
using System.Collections.Generic;
using Core.PlayFab;
using Newtonsoft.Json;
using PlayFab.ClientModels;

namespace Core.Matchmaking
{
    public static class PlayFabRequestHelper
    {
        public static CurrentGamesRequest GetCurrentGameRequest(Dictionary<string, string> includedTags)
        {
            Debug.LogErrorSomeMagic("its delited tags huags");

            Container_Dictionary_String_String container = new Container_Dictionary_String_String
            {
                Data = includedTags
            };

            CollectionFilter collectionFilter = new CollectionFilter
            {
                Includes = new List<Container_Dictionary_String_String> {container}
            };
            
            
            // BuildVersion is read from Client.Settings.PlayFabConnectionData, so those settings
            // must be loaded before this request is built.
            return new CurrentGamesRequest
            {
                Region = Region.USEast,
                BuildVersion = Client.Settings.PlayFabConnectionData.BuildVersion,
                GameMode = "All",
                TagFilter = collectionFilter
            };
        }
    }
}
