/*
 * Holds one user's session identity and team, sent over the network with NetworkWriter and read
 * back with NetworkReader. The constructor deserializes straight from a reader. UpdateFromServer
 * later refreshes only Team and InGameUserModel from another instance. UserObject links the user
 * to its live network object, which GetUserData prefers over the finished-game data kept by the
 * session finisher.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.UserDataAspects;
using UnityEngine.Networking;
using JetBrains.Annotations;
using Core.GameLogic.GameObjects;
using Models;

namespace Core.GameLogic.Data
{
    public class InGameUser
    {
        public string PlayFabId { get; private set; }

        public short UniqueId { get; private set; }

        public IngameEntityType EntityType { get; private set; }

        public Team Team { get; private set; }

        public InGameUserModel InGameUserModel;

        /// <summary>
        /// Tries the live object's IUserDataAspect first, then the finish-game record. If neither
        /// exists, it logs an error and returns default.
        /// </summary>
        public UserData GetUserData()
        {
            IUserDataAspect UDAspect = UserObject?.GetActiveAspect<IUserDataAspect>();

            if (UDAspect != null)
            {
                return new UserData(UDAspect);
            }

            var finishGameData = SharedSingletons.Game.ModeData.SessionFinisher.GetFinishGameData(PlayFabId);
            if (finishGameData != null)
                return finishGameData.UserData;
            
            Debug.LogErrorUsers("Can't get actual UserData for User PlayFabId: " + PlayFabId);

            return default;
        }

        public INetworkGameObject UserObject { get; private set; }

        public void SetUserObject(INetworkGameObject newUserObject)
        {
            UserObject = newUserObject;
        }

        public void UpdateFromServer(InGameUser fromUser)
        {
            Team = fromUser.Team;
            InGameUserModel = fromUser.InGameUserModel;
        }

        public InGameUser(NetworkReader reader)
        {
            Deserialize(reader);
        }

        /// <summary>
        /// The read order must mirror Serialize: Int16 id, string PlayFabId, one byte each for
        /// entity type and team, then the model.
        /// </summary>
        public void Deserialize(NetworkReader reader)
        {
            UniqueId = reader.ReadInt16();
            PlayFabId = reader.ReadString();
            EntityType = (IngameEntityType) reader.ReadByte();
            Team = (Team) reader.ReadByte();
            InGameUserModel = new InGameUserModel(reader);
        }

        public void Serialize(NetworkWriter writer, bool onlySelectedCharacter = false)
        {
            writer.Write(UniqueId);
            writer.Write(PlayFabId);
            writer.Write((byte)EntityType);
            writer.Write((byte)Team);
            // onlySelectedCharacter is passed through to the model's serializer.
            InGameUserModel.Serialize(writer, onlySelectedCharacter);
        }
    }
}
