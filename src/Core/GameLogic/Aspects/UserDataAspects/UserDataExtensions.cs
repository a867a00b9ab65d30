using Core.GameLogic.Data;

namespace Core.GameLogic.Aspects.UserDataAspects
{
    /// <summary>
    /// Match stats helpers: the local user's stats aspect, other kills of an aspect, and a user's
    /// place among the users of the same team.
    /// </summary>
    public static class UserDataExtensions
    {
        /// <summary>
        /// Null while there is no local user or its object has no stats aspect yet.
        /// </summary>
        public static IUserDataAspect GetLocalUserDataAspect()
        {
            InGameUser localUser = SharedSingletons.Game.InGameUsers.LocalUser;

            return localUser?.UserObject?.GetActiveAspect<IUserDataAspect>();
        }

        /// <summary>
        /// Kills of towers and reinforcements together, as UserData counts them.
        /// </summary>
        public static int OtherKills(this IUserDataAspect userDataAspect)
        {
            return userDataAspect.TowersKills + userDataAspect.ReinforcementsKills;
        }

        /// <summary>
        /// 1-based place of the user among the users of the same team: one plus the number of
        /// teammates with better stats. 0 when the user is unknown.
        /// </summary>
        public static int GetPlaceUser(this short uniqueId)
        {
            InGameUsersController users = SharedSingletons.Game.InGameUsers;
            InGameUser user = users.Get(uniqueId);
            if (user == null)
                return 0;

            UserData userData = user.GetUserData();
            int place = 1;
            foreach (InGameUser other in users.Users)
            {
                if (other != user && other.Team == user.Team && IsBetter(other.GetUserData(), userData))
                    place++;
            }

            return place;
        }

        /// <summary>
        /// True for the user in first place of the team.
        /// </summary>
        public static bool IsUserBestPlayer(this short uniqueId)
        {
            return uniqueId.GetPlaceUser() == 1;
        }

        /// <summary>
        /// More player kills first, then more other kills, then fewer deaths.
        /// </summary>
        private static bool IsBetter(UserData first, UserData second)
        {
            if (first.PlayersKills != second.PlayersKills)
                return first.PlayersKills > second.PlayersKills;

            if (first.OtherKills != second.OtherKills)
                return first.OtherKills > second.OtherKills;

            return first.Death < second.Death;
        }
    }
}
