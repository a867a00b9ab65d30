/*
 * Settings of a sifter that takes a position from a user's object, chosen by GameObjectId and a
 * UserObjectSifterConfig sifting type.
 */
using Core.GameLogic.Aspects;

namespace Core.GameLogic.GameObjects
{
    public partial class UserObjectPositionSifterConfig
    {
        public int GameObjectId;

        public UserObjectSifterConfig.UserObjectSiftingType ObjectType;
    }
}
