/*
 * Gameplay item categories numbered 0 to 7, with Any set apart at 100.
 */
namespace UI.UGUI
{
    public enum GameplayItemType
    {
        Ability = 00, 
        Reinforcement,
        Tower,
        Character,
        Map,
        Weapon,
        Perk,
        Consumable,
        Any = 100
    }
}
