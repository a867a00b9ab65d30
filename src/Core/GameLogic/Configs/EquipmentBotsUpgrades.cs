/*
 * Bot equipment upgrade kinds valued 1 to 4; no member has the value 0.
 */
namespace Core.GameLogic.Configs
{
    public enum EquipmentBotsUpgrades
    {
        Ability = 1, 
        Reinforcement = 2, 
        Tower = 3,
        Guns = 4
    }
}
