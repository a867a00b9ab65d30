/*
 * Whether a window should show, should not show, or its result isn't ready yet.
 */
namespace UI.UGUI
{
    public enum WindowShowState
    {
        ShouldBeShown = 0,
        ShouldBeNotShown = 1,
        ResultNotReady = 2
    }
}
