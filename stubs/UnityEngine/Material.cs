// Stand-in for the Unity engine: Material, an asset that holds the values set on it; nothing is rendered.
namespace UnityEngine
{
    public class Material : Object
    {
    }
}
