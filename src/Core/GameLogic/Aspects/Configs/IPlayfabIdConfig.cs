/*
 * Exposes a string identifier that a config holds.
 */
namespace Core.GameLogic.Aspects.Configs
{
    public interface IPlayfabIdConfig
    {
        string PlayFabId { get; }
    }
}
