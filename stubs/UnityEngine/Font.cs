// Stand-in for the Unity engine: Font, an asset that the start or a test makes; it holds what is set on it.
namespace UnityEngine
{
    public class Font : Object
    {
    }
}
