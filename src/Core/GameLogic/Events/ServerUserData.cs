using System;

namespace Core.GameLogic.Events
{
    /// <summary>
    /// A user that the match server holds, as its server data lists them.
    /// </summary>
    [Serializable]
    public struct ServerUserData
    {
    }
}
