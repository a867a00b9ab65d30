using System;

namespace Core.GameLogic.Events
{
    /// <summary>
    /// A user on a server, by PlayFab id.
    /// </summary>
    [Serializable]
    public struct ServerUserData
    {
        public string PlayFabId;
    }
}
