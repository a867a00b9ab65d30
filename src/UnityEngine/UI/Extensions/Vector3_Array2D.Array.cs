/*
 * Adds the Vector3 array field to the Vector3_Array2D struct.
 */
namespace UnityEngine.UI.Extensions
{
    public partial struct Vector3_Array2D
    {
        public Vector3[] array;
    }
}
