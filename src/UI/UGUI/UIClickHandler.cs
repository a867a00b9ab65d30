/*
 * Declares UIClickHandler, an empty class with no base and no members.
 */
namespace UI.UGUI
{
    public class UIClickHandler
    {
    }
}
