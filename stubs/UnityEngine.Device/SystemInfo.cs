// Stand-in for the Unity engine's device information (UnityEngine.Device.SystemInfo): the game only names the type; none of its members are called.
namespace UnityEngine.Device
{
    public class SystemInfo
    {
    }
}
