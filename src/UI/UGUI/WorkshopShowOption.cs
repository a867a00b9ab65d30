/*
 * What the workshop shows: chips or resources.
 */
namespace UI.UGUI
{
    public enum WorkshopShowOption
    {
        Chips,
        Resources
    }
}
