/*
 * Keeps the in-game user list indexed both by PlayFab id and by a short unique id, and holds both
 * dictionaries in step. Server user messages are treated as full snapshots. Known ids are updated
 * in place, new ones are added, and ids missing from the snapshot are removed. The local user is
 * found through the current PlayFabCtrl.PlayFabId.
 */
using System.Collections.Generic;
using System.Linq;
using Core.GameLogic.Data;
using Core.Network.UnityNetworkMessages;
using SolleTia.BackEnd;

namespace Core.GameLogic
{
    public class InGameUsersController
    {
        private short userIdCounter = 100;

        private readonly Dictionary<string, InGameUser> usersByPlayFabId = new Dictionary<string, InGameUser>();
        private readonly Dictionary<short, InGameUser> usersById = new Dictionary<short, InGameUser>();

        public IEnumerable<InGameUser> Users
        {
            get { return usersById.Values; }
        }

        public InGameUser LocalUser
        {
            get
            {
                if (!HasLocalUser)
                {
                    return null;
                }

                // Returns null rather than throwing when the local player is not in the list.
                return usersByPlayFabId[PlayFabCtrl.PlayFabId];
            }
        }

        public bool HasLocalUser
        {
            get { return usersByPlayFabId.ContainsKey(PlayFabCtrl.PlayFabId); }
        }

        public InGameUser Get(string playFabId)
        {
            if (usersByPlayFabId.ContainsKey(playFabId))
            {
                return usersByPlayFabId[playFabId];
            }

            return null;
        }

        public InGameUser Get(short uniqueId)
        {
            if (usersById.ContainsKey(uniqueId))
            {
                return usersById[uniqueId];
            }

            return null;
        }

        private void AddNewUser(InGameUser newUser)
        {
            // A new UniqueId may arrive for a PlayFab id already present; the old entry is removed
            // from both indexes first.
            InGameUser existingUser;
            if (usersByPlayFabId.TryGetValue(newUser.PlayFabId, out existingUser))
            {
                RemoveUser(existingUser);
            }

            usersByPlayFabId.Add(newUser.PlayFabId, newUser);
            // Only called for UniqueIds not yet present, so this Add does not hit a duplicate key.
            usersById.Add(newUser.UniqueId, newUser);
        }

        private void RemoveUser(InGameUser user)
        {
            usersByPlayFabId.Remove(user.PlayFabId);
            usersById.Remove(user.UniqueId);
        }

        /// <summary>
        /// Example: held ids {101, 102} and message ids {102, 103}. 102 is updated, 103 is added,
        /// and 101 is removed.
        /// </summary>
        public void OnNewIngameUsersMessage(InGameUsersMessage msg)
        {
            foreach (var user in msg.Users)
            {
                if (usersById.ContainsKey(user.UniqueId))
                {
                    // Updating in place keeps the same InGameUser object, so references held
                    // elsewhere stay valid.
                    usersById[user.UniqueId].UpdateFromServer(user);
                }
                else
                {
                    AddNewUser(user);
                }
            }

            // Keys are copied to an array because RemoveUser changes the dictionary during this
            // loop.
            foreach (var userId in usersById.Keys.ToArray())
            {
                if (msg.Users.FirstOrDefault(u => u.UniqueId == userId) == null)
                {
                    RemoveUser(Get(userId));
                }
            }
        }

        public void OnChangeServer()
        {
            // Users are cleared only when there is no current server; switching straight to
            // another server keeps them until the next user message.
            if (SharedSingletons.NetworkController.ServerController.CurrentServer == null)
            {
                usersByPlayFabId.Clear();
                usersById.Clear();
            }
        }
    }

}
