using Core.Visual.Guns;

namespace Core.GameLogic.Guns
{
    /// <summary>
    /// Config of one visual part of a gun (mesh, muzzle flash, sounds, traces); Create makes the
    /// part for a gun visual. A fire phase listed in FirePhaseOffsets reaches the part that many
    /// seconds late.
    /// </summary>
    [System.Serializable]
    public abstract class GunVisualPartBaseConfig : Aspects.Configs.UnionConfig
    {
        public FirePhaseOffset[] FirePhaseOffsets;

        public abstract GunVisualPartBase Create(GunVisualObject gun);
    }
}
