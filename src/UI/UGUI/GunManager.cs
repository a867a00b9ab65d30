using Core;
using Core.GameLogic.Guns;
using Core.PlayerGuns;

namespace UI.UGUI
{
    /// <summary>
    /// Gun ids the interface treats specially, and whether a catalog gun has a config in the game.
    /// </summary>
    public static class GunManager
    {
        public const string DEFAULT_GUN_ID = "Gun-Rifle";
        public const string GUN_SWORD_ID = "Gun-Sword";
        public const string GUN_HAMMER_ID = "Gun-Hammer";

        public static bool ContainsGun(string gunId)
        {
            return !string.IsNullOrEmpty(gunId) && SharedSingletons.ConfigsContainer.GetConfig<GunConfig>(gunId) != null;
        }

        /// <summary>The gun with this catalog id and its config; null when the game has no config for it.</summary>
        public static GunPrototype GetGun(string gunId)
        {
            var config = SharedSingletons.ConfigsContainer.GetConfig<GunConfig>(gunId);
            return config != null ? new GunPrototype(gunId, config) : null;
        }
    }
}
