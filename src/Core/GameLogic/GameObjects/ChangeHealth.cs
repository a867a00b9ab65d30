/*
 * Which health value a change targets: maximum health or extra health.
 */
namespace Core.GameLogic.GameObjects
{
    public enum ChangeHealth
    {
        MaxHealth = 0, ExtraHealth = 1
    }
}
