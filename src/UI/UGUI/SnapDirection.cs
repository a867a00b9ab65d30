/*
 * Axis for snapping: horizontal or vertical.
 */
namespace UI.UGUI
{
    public enum SnapDirection
    {
        Horizontal,
        Vertical
    }
}
