// Stand-in for the game's server code on PlayFab: the miners' functions.

namespace PlayFab.CloudScript
{
    internal static class Miner
    {
        /// <summary>The read-only record of the player's miners, in the form the client parses.</summary>
        internal const string Record = "minersInfo";

        internal static void Register()
        {
            // The miners that the player may buy, as the server keeps them.
            Server.Add("refreshAvailableForPurchaseMiner", call => Server.OkWithRecords(Server.Caller(call), Record));
        }
    }
}
