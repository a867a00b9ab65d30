// Stand-in for the Unity engine: textures, assets that hold their size and settings; no pixels are drawn.
namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }
}
