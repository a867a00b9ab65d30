/*
 * Library categories, from abilities and monsters through perks to credits.
 */
namespace UI.UGUI
{
    public enum LibraryCategoryType
    {
        Abilities,
        Monsters,
        Reinforcements,
        Towers,
        Weapons,
        Perks,
        Credits
    }
}
