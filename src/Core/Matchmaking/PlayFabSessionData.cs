/*
 * Serializable pair of a PlayFab player id and its session ticket.
 */
using System;

namespace Core.Matchmaking
{
    [Serializable]
    public class PlayFabSessionData
    {
        public string PlayFabId;
        public string SessionTicket;
    }
}
