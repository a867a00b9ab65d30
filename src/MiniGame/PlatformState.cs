/*
 * The states a mini game platform can be in; Stopped is the enum's default value.
 */
namespace MiniGame
{
    public enum PlatformState
    {
        Stopped,
        Started,
        AllShowed,
        Moved
    }
}
