/*
 * Navigation set up automatically or manually.
 */
namespace UnityEngine.UI.Extensions
{
    public enum NavigationMode
    {
        Auto,
        Manual
    }
}
