/*
 * Mutable struct holding the match the client expects to join; SendUserDataToServer copies it into
 * UserDataMessage. It goes on the wire as two booleans and a presence flag, followed by the
 * requested match type as an Int32 when one is set.
 */
using Core.Matchmaking;
using Core.PlayFab;
using Network;
using UnityEngine.Networking;
using UI.UGUI;

namespace Core.Network.UnityNetworkMessages
{
    //Before new game
    public struct ClientExpectedMatchData
    {
        public bool IsCustomGame;
        public bool WithAi;
        public MatchType? RequestedMatchType;
        

        /// <summary>
        /// Refreshes the custom-game flag and selected match type from the group and map selector;
        /// WithAi keeps its value.
        /// </summary>
        public void Reset()
        {
            IsCustomGame = Client.MatchGroupController.IsCustomGame;
            RequestedMatchType = MapSelectorPanel.SelectedMatchType;
        }
        
        public void FetchSelectedMatchType()
        {
            RequestedMatchType = MapSelectorPanel.SelectedMatchType;
        }
        
        public void Serialize(NetworkWriter writer)
        {
            writer.Write(IsCustomGame);
            writer.Write(WithAi);
            writer.Write(RequestedMatchType.HasValue);
            if (RequestedMatchType != null)
                writer.Write((int)RequestedMatchType);
        }

        public static ClientExpectedMatchData Deserialize(NetworkReader reader)
        {
            var result = new ClientExpectedMatchData();
            result.IsCustomGame = reader.ReadBoolean();
            result.WithAi = reader.ReadBoolean();
            var hasValue = reader.ReadBoolean();
            // The presence flag keeps null distinct from a match type whose value is 0.
            if (hasValue)
                result.RequestedMatchType = (MatchType)reader.ReadInt32();
            else
                result.RequestedMatchType = null;

            return result;
        }
        
    }
}
