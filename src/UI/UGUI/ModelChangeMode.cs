/*
 * Direction of a model change transition: fade in or fade out.
 */
namespace UI.UGUI
{
    public enum ModelChangeMode
    {
        FadeIn,
        FadeOut
    }
}
