/*
 * Plain struct bundling an affector config, a gun config and an owning game object.
 */
using Core.GameLogic.GameObjects;
using Core.GameLogic.Guns;

namespace Core.GameLogic.Aspects
{
    public struct ResistenceTarget
    {
        public AffectorConfig AffectorConfig;
        public GunConfig GunConfig;
        public IGameObject Owner;
    }
}
