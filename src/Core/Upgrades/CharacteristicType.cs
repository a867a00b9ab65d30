namespace Core.Upgrades
{
    /// <summary>
    /// An upgradable characteristic; the string ids are mapped both ways in UpgradesHandler.
    /// NotSetted (0) stands for an unknown id.
    /// </summary>
    public enum CharacteristicType
    {
        NotSetted = 0,

        Health,
        Speed,
        Rage,
        Damage,
        Ultimate,

        // Reinforcements
        ReinforcementSupport,
        ReinforcementAttackAutomatic,
        ReinforcementAttackMortar,
        ReinforcementAttackSaboteur,
        ReinforcementAttackSpecialForces,
        ReinforcementSupportHeal,

        // Towers
        TowerGround,
        TowerAir,
        TowerTesla,
        TowerRocket,
        TowerFlamethrower
    }
}
