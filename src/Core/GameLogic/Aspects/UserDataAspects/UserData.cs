using System;

namespace Core.GameLogic.Aspects.UserDataAspects
{
    /// <summary>
    /// A snapshot of a user's match stats; kills of towers and reinforcements count together as
    /// other kills.
    /// </summary>
    [Serializable]
    public struct UserData
    {
        public int PlayersKills;
        public int OtherKills;
        public int Death;

        public UserData(IUserDataAspect userDataAspect)
        {
            PlayersKills = userDataAspect.PlayersKills;
            OtherKills = userDataAspect.TowersKills + userDataAspect.ReinforcementsKills;
            Death = userDataAspect.Death;
        }
    }
}
