/*
 * Identifies which panel asked to open a chest; Undefined is zero.
 */
namespace UI.UGUI
{
    public enum ChestOpenRequester
    {
        Undefined,
        ChestsPanel = 10,
        GrantChestPanel = 20,
        ChooseChestPanel = 30
    }
}
