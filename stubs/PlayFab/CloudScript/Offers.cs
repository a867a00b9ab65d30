// Stand-in for the game's server code on PlayFab: the special offers' functions.

namespace PlayFab.CloudScript
{
    internal static class Offers
    {
        /// <summary>The read-only record of the player's offers, in the form the client parses.</summary>
        internal const string Record = "userOffersData";

        internal static void Register()
        {
            // The player's offers as the server keeps them.
            Server.Add("refreshUserOffers", call => Server.OkWithRecords(Server.Caller(call), Record));
        }
    }
}
