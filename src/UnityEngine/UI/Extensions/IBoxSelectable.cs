/*
 * Element with selected and pre-selected flags and a transform, used for box selection.
 */
namespace UnityEngine.UI.Extensions
{
    public interface IBoxSelectable
    {
        bool selected { get; set; }

        bool preSelected { get; set; }

        Transform transform { get; }
    }
}
