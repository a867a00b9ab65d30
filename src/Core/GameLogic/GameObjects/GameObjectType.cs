/*
 * Game object kinds, each tagged with a GameObjectTypeProcessor attribute that holds a name string
 * and two flags. The first flag is false for all kinds. The second flag is true only for Unit and
 * UserObject. Values follow declaration order, starting at 0.
 */
using Core.GameLogic.Aspects;

namespace Core.GameLogic.GameObjects
{
    public enum GameObjectType
    {
        [GameObjectTypeProcessor("NetworkUnit", false, true)]
        Unit,
        [GameObjectTypeProcessor("NetworkProjectile", false, false)]
        Projectile,
        [GameObjectTypeProcessor("NetworkSceneObject", false, false)]
        SceneObject,
        [GameObjectTypeProcessor("NetworkTower", false, false)]
        Tower,
        [GameObjectTypeProcessor("NetworkPoint", false, false)]
        Point,
        [GameObjectTypeProcessor("NetworkAura", false, false)]
        Aura,
        [GameObjectTypeProcessor("UserObject", false, true)]
        UserObject,
        [GameObjectTypeProcessor("RightGates", false, false)]
        RightGates,
        [GameObjectTypeProcessor("LeftGates", false, false)]
        LeftGates,
    }
}
