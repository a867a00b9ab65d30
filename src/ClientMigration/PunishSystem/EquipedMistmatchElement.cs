namespace ClientMigration.PunishSystem
{
    /// <summary>The part of a hero's loadout that lacks items: the ability slots or the common ones.</summary>
    public enum EquipedMistmatchElement
    {
        Common,
        Ability
    }
}
