// Stand-in for the Unity engine: Sprite, an asset that the start or a test makes; it holds what is set on it.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }
}
