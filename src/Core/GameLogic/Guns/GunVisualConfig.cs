using System;

namespace Core.GameLogic.Guns
{
    /// <summary>
    /// The looks of a gun: the default one and the skins a player may equip instead.
    /// </summary>
    [Serializable]
    public class GunVisualConfig
    {
        public GunSkinConfig DefaultSkin;
        public GunSkinConfig[] Skins;
    }
}
