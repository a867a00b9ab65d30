using System;

namespace Core.Visual.Guns
{
    /// <summary>
    /// When a muzzle flash plays: for the whole time the gun fires (from start to stop of firing),
    /// or anew on each shot.
    /// </summary>
    [Serializable]
    public enum GunMuzzleFlashPlayingType
    {
        OnShootingStart,
        EachShot
    }
}
