/*
 * Plain serializable record of a gun's id, damage, clip size, reload time and perk ids.
 */
using System;

namespace Models
{
    [Serializable]
    public class GunItemData
    {
        public string Id;
        public float Damage;
        public float ClipSize;
        public float ReloadTime;
        public string[] PerksList;
    }
}
