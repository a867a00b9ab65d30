/*
 * Internal scroll-snap control: change page, toggle lerp, read the current page, start a change.
 */
namespace UnityEngine.UI.Extensions
{
    internal interface IScrollSnap
    {
        void ChangePage(int page);
        void SetLerp(bool value);
        int CurrentPage();
        void StartScreenChange();
    }
}
