using Core.GameLogic.Guns;

namespace Core.PlayerGuns
{
    /// <summary>
    /// A kind of gun the game knows: its back end id and its config.
    /// </summary>
    public class GunPrototype
    {
        public GunPrototype(string id, GunConfig config)
        {
            Id = id;
            Config = config;
        }

        public string Id { get; }

        public GunConfig Config { get; }
    }
}
