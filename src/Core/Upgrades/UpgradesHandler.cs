/*
 * Computes a character's or object's characteristic value at a given upgrade level from config
 * data. The public overloads work out which aspect config and which UpgradesConfig to use,
 * starting from a string id, a CharacteristicType or an interface Type. Ultimate and Damage take
 * their own paths with fixed config keys. Each path ends in the same step: find the upgrade entry
 * that lists the aspect config, pick a field by index, find the ComplexFloatData with that field's
 * Id by reflection, and apply the level's modifiers in order to its base value. Each failure logs
 * and returns 0.
 */
using System;
using System.Reflection;
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Configures.Upgrades;
using Core.GameLogic.Guns;
using UI.UGUI;
using UnityEngine;

namespace Core.Upgrades
{
    public static class UpgradesHandler
    {
        /// <summary>
        /// Upgrade levels run from -1 (not upgraded, the base value) to 13.
        /// </summary>
        public const int INITIAL_UPGRADES_LEVEL = -1;
        /// <summary>
        /// Nothing in these lookups clamps level to this bound; a level is valid only if some
        /// UpgradeLevels entry lists it, otherwise the lookup logs and returns 0.
        /// </summary>
        public const int MAX_UPGRADES_LEVEL = 13;

        /// <summary>
        /// Maps the id string to its CharacteristicType, for example "Life" to Health, and
        /// delegates to the type overload; an id outside the known set yields NotSetted, which is
        /// logged and becomes 0.
        /// </summary>
        public static float GetFloatUpgradeValue(int level, string characterName, string characteristicId, int outModificator = 1, int fieldIndex = 0)
        {
            var type = GetCharacteristicType(characteristicId);

            if (type == CharacteristicType.NotSetted)
            {
                Debug.LogError("Cant find characteristicType for characteristicId = " + characteristicId);
                return 0;
            }
            
            return GetFloatUpgradeValue(level, characterName, type, outModificator, fieldIndex); 
        }

        /// <summary>
        /// Возвращает значение характеристики определённого типа и указанного уровня
        /// </summary>
        /// <param name="level"> уровень развития характеристики</param>
        /// <param name="characterName"> имя(идентификатор) персонажа, чьи характеристики беруться</param>
        /// <param name="type"> тип характеристики, чьё значение требуется</param>
        /// <param name="outModificator"> численный модификатор, поступающий на выходе в расчёт, в случае переполнения -1</param>
        /// <param name="fieldIndex"> если для характеристики этого типа имеется несколько полей, то поле с данным номером</param>
        /// <returns></returns>
        public static float GetFloatUpgradeValue(int level, string characterName, CharacteristicType type, int outModificator = 1, int fieldIndex = 0)
        {
            // Ultimate and Damage must be dispatched before the character config lookup, because
            // GetType has no interface for them and returns null; they read their aspect config
            // from UIInfoContainer and their upgrades from the fixed "Ultimate" and "Damage"
            // configs.
            if (type == CharacteristicType.Ultimate)
            {
                return GetUltimateUpgradeValue(characterName, level, fieldIndex, outModificator);
            }
            if (type == CharacteristicType.Damage)
            {
                return GetDamageUpgradeValue(characterName, level, fieldIndex, outModificator);
            }
            
            // The character name is the config key; the config's aspects are the candidates
            // searched below.
            GameObjectConfig gameObjectconfig = SharedSingletons.ConfigsContainer.GetConfig<GameObjectConfig>(characterName);

            if (gameObjectconfig == null)
            {
                Debug.LogError("Cant find config for character " + characterName);
                return 0;
            }

            // Maps the characteristic to the aspect interface that owns its value, for example
            // Health to IHealthAspect and Speed to IMovableAspect.
            Type configType = GetType(type);

            if (configType == null)
            {
                Debug.LogErrorUI("Не указан тип конфига, из которого взять значения характеристик!");
                return 0;
            }

            // The characteristic id doubles as the UpgradesConfig key passed on as playFabId, so
            // Health reads the config named "Life" and TowerAir reads "Type_Air_upgrade".
            string characteristicId = GetCharacteristicId(type);

            if (string.IsNullOrEmpty(characteristicId))
            {
                Debug.LogErrorUI("Указан неправильный тип характеристики!");
                return 0;
            }

            // Only the first aspect whose ObjectInterfaceType equals configType is used; later
            // matches are ignored.
            foreach (AspectsConfigContainer aspectsConfigContainer in gameObjectconfig.GetAspects())
            {
                if (aspectsConfigContainer.AspectConfig.ObjectInterfaceType == configType)
                {
                    return GetFloatUpgradeValue(characteristicId, level, fieldIndex, outModificator, aspectsConfigContainer.AspectConfig);
                }
            }

            Debug.LogError("Cant find suitable interface");
            return 0;
        }

        /// <summary>
        /// Возвращает значение характеристики определённого типа и указанного уровня
        /// </summary>
        /// <param name="level"> уровень развития характеристики</param>
        /// <param name="characterName"> имя(идентификатор) объекта, чьи характеристики беруться</param>
        /// <param name="playfabId"> ПлейфабАйДи, с помощью которого будет браться конфиг с улучшениями </param>
        /// <param name="type"> тип характеристики, чьё значение требуется</param>
        /// <param name="outModificator"> численный модификатор, поступающий на выходе в расчёт, в случае переполнения -1</param>
        /// <param name="fieldIndex"> если для характеристики этого типа имеется несколько полей, то поле с данным номером</param>
        /// <returns></returns>
        public static float GetFloatUpgradeValue(int level, string characterName, string playfabId, Type type, int outModificator = 1, int fieldIndex = 0)
        {

            // Same search as the CharacteristicType overload, but the caller passes the aspect
            // interface and the upgrades config key directly, so no id mapping happens and any
            // interface can be used.
            GameObjectConfig gameObjectconfig = SharedSingletons.ConfigsContainer.GetConfig<GameObjectConfig>(characterName);

            if (gameObjectconfig == null)
            {
                Debug.LogError("Cant find config for character " + characterName);
                return 0;
            }

            foreach (AspectsConfigContainer aspectsConfigContainer in gameObjectconfig.GetAspects())
            {
                if (aspectsConfigContainer.AspectConfig.ObjectInterfaceType == type)
                {
                    return GetFloatUpgradeValue(playfabId, level, fieldIndex, outModificator, aspectsConfigContainer.AspectConfig);
                }
            }

            Debug.LogError("Cant find suitable interface");
            return 0;
        }

        

        /// <summary>
        /// Core computation shared by the other overloads. The UpgradesConfig found by playFabId
        /// holds entries, and each entry lists the aspect configs it upgrades and their fields.
        /// Only the first entry that lists objectConfig is used; if none lists it, the result is 0
        /// and nothing is logged.
        /// </summary>
        public static float GetFloatUpgradeValue(string playFabId, int level, int fieldIndex, int outModificator, AspectConfig objectConfig)
        {
            UpgradesConfig upgradeConfig =
                SharedSingletons.ConfigsContainer.GetConfig<UpgradesConfig>(playFabId);

            if (upgradeConfig == null)
            {
                Debug.LogError("Not find upgrade");
                return 0;
            }

            foreach (var element in upgradeConfig.Upgrades)
            {
                if (element.Upgrades.Contains(objectConfig))
                {
                    // fieldIndex picks among the entry's fields when a characteristic has several;
                    // an index equal to or past Count logs and returns 0.
                    if (element.UpgradesFields.Count <= fieldIndex)
                    {
                        Debug.LogError("Not find field index!");
                        return 0;
                    }

                    UpgradeField field = element.UpgradesFields[fieldIndex];
                    int fieldId = field.Id;

                    // Scans the public fields of the config's runtime type by reflection and keeps
                    // only those declared exactly as ComplexFloatData; the data's Id links it to
                    // the upgrade field, so field names play no part.
                    foreach (FieldInfo fieldInfo in objectConfig.GetType().GetFields())
                    {
                        if (typeof(ComplexFloatData).Equals(fieldInfo.FieldType))
                        {
                            var fieldData = (ComplexFloatData) fieldInfo.GetValue(objectConfig);
                            if (fieldData.Id.Equals(fieldId))
                            {
                                float baseValue = fieldData.BaseValue;

                                // Level -1 (INITIAL_UPGRADES_LEVEL) means not upgraded and returns
                                // the base value scaled only by outModificator; for example, base
                                // 50 with outModificator -1 gives -50.
                                if (level == -1)
                                {
                                    return baseValue * outModificator;
                                }

                                // The first UpgradeLevels entry whose Levels contains the level
                                // wins, so one entry can cover several levels; a level that no
                                // entry lists logs and returns 0.
                                foreach (var modificator in field.UpgradeLevels)
                                {
                                    if (modificator.Levels.Contains(level))
                                    {
                                        float value = (float) baseValue;

                                        // Modifiers chain: each receives the running value and the
                                        // untouched base value, so their order in the config
                                        // matters and each can build on either the accumulated
                                        // result or the original.
                                        foreach (var floatModificator in modificator.FloatModificators)
                                        {
                                            value = (float) floatModificator.ApplyTo(value, baseValue);
                                        }

                                        // outModificator is applied after all modifiers, so it
                                        // scales the final value, not the base.
                                        return value * outModificator;
                                    }
                                }

                                Debug.LogError($"Can't find modificator for level {level}");
                                return 0;
                            }
                        }
                    }

                    Debug.LogError("Cant find necessary field");
                    return 0;
                }
            }

            return 0;
        }

        /// <summary>
        /// Weapon damage variant. The upgrade config is keyed by the weapon id plus "_upgrade" and
        /// the gun config by the bare id, so id X reads "X_upgrade" and "X". The entry is matched
        /// by the gun's DamageModuleConfig, and the base value is GunConfig.Damage rather than a
        /// reflected ComplexFloatData. Level -1 and outModificator work as in the core method.
        /// </summary>
        public static float GetWeaponDamageUpgradeValue(string playFabId, int level, int outModificator = 1)
        {
            UpgradesConfig upgradeConfig = SharedSingletons.ConfigsContainer.GetConfig<UpgradesConfig>(playFabId + "_upgrade");
            GunConfig gunConfig = SharedSingletons.ConfigsContainer.GetConfig<GunConfig>(playFabId);
            // Both configs are fetched before either is checked; the upgrade config is tested
            // first, so when both are missing only its error is logged.
            if (upgradeConfig == null)
            {
                Debug.LogError("Not find upgradeConfig");
                return 0;
            }

            if (gunConfig == null)
            {
                Debug.LogError("Not find gunConfig");
                return 0;
            }

            foreach (var element in upgradeConfig.Upgrades)
            {
                if (element.Upgrades.Contains(gunConfig.DamageModuleConfig))
                {
                    // This path has no fieldIndex parameter and always reads the entry's first
                    // field.
                    UpgradeField field = element.UpgradesFields[0];
                    float baseDamageValue = gunConfig.Damage;

                    if (level == -1)
                    {
                        return baseDamageValue * outModificator;
                    }

                    foreach (var modificator in field.UpgradeLevels)
                    {
                        if (modificator.Levels.Contains(level))
                        {
                            float damageValue = baseDamageValue;

                            foreach (var floatModificator in modificator.FloatModificators)
                            {
                                damageValue = (float) floatModificator.ApplyTo(damageValue, baseDamageValue);
                            }

                            return damageValue * outModificator;
                        }
                    }

                    Debug.LogError("Cant find necessary field");
                    return 0;
                }
            }

            return 0;
        }

        #region private area 

        /// <summary>
        /// Same algorithm as the core method, but the aspect config is the DamageModuleConfig held
        /// by UIInfoContainer.UpgradesHandlerInfo, and the upgrades come from the config keyed
        /// "Damage".
        /// </summary>
        private static float GetDamageUpgradeValue(string characterName, int level, int fieldIndex, int outModificator)
        {
            GunProjectileDamageModuleConfig damageModuleConfig = UIInfoContainer.UpgradesHandlerInfo.DamageModuleConfig;

            if (damageModuleConfig == null)
            {
                Debug.LogError(" Dont find damage module config");
                return 0;
            }

            UpgradesConfig damageUpgrade = SharedSingletons.ConfigsContainer.GetConfig<UpgradesConfig>("Damage");

            if (damageUpgrade == null)
            {
                Debug.LogError("Not find damage upgrade config");
                return 0;
            }

            foreach (var element in damageUpgrade.Upgrades)
            {
                if (element.Upgrades.Contains(damageModuleConfig))
                {
                    if (element.UpgradesFields.Count <= fieldIndex)
                    {
                        Debug.LogError("Not find field index!");
                        return 0;
                    }

                    UpgradeField field = element.UpgradesFields[fieldIndex];

                    int fieldId = field.Id;

                    foreach (FieldInfo fieldInfo in damageModuleConfig.GetType().GetFields())
                    {
                        if (typeof(ComplexFloatData).Equals(fieldInfo.FieldType))
                        {
                            var fieldData = (ComplexFloatData) fieldInfo.GetValue(damageModuleConfig);

                            if (fieldData.Id.Equals(fieldId))
                            {
                                float baseValue = fieldData.BaseValue;

                                if (level == -1)
                                {
                                    return baseValue * outModificator;
                                }

                                foreach (var modificator in field.UpgradeLevels)
                                {
                                    if (modificator.Levels.Contains(level))
                                    {
                                        float value = (float) baseValue;

                                        foreach (var floatModificator in modificator.FloatModificators)
                                        {
                                            value = (float) floatModificator.ApplyTo(value, baseValue);
                                        }

                                        return value * outModificator;
                                    }
                                }

                                Debug.LogError($"Can't find modificator for level {level}");
                                return 0;
                            }
                        }
                    }

                    Debug.LogError("Cant find necessary field");
                    return 0;
                }
            }

            return 0;
        }

        /// <summary>
        /// Same algorithm again, with the character's SkillEnergyConfig from
        /// UIInfoContainer.UpgradesHandlerInfo as the aspect config. All characters read the single
        /// "Ultimate" upgrades config, and the entry that lists this character's energy config is
        /// the one used.
        /// </summary>
        private static float GetUltimateUpgradeValue(string characterName, int level, int fieldIndex, int outModificator)
        {
            GameLogic.Configures.SkillEnergyConfig skillEnergyConfig = UIInfoContainer.UpgradesHandlerInfo.GetEnergyConfig(characterName);

            if (skillEnergyConfig == null)
            {
                Debug.LogError(" Dont find ultimate config for character id: " + characterName);
                return 0;
            }

            UpgradesConfig ultimateUpgrade = SharedSingletons.ConfigsContainer.GetConfig<UpgradesConfig>("Ultimate");

            if (ultimateUpgrade == null)
            {
                Debug.LogError("Not find ultimate upgrade");
                return 0;
            }

            foreach (var element in ultimateUpgrade.Upgrades)
            {
                if (element.Upgrades.Contains(skillEnergyConfig))
                {
                    if (element.UpgradesFields.Count <= fieldIndex)
                    {
                        Debug.LogError("Not find field index!");
                        return 0;
                    }

                    UpgradeField field = element.UpgradesFields[fieldIndex];

                    int fieldId = field.Id;

                    foreach (FieldInfo fieldInfo in skillEnergyConfig.GetType().GetFields())
                    {
                        if (typeof(ComplexFloatData).Equals(fieldInfo.FieldType))
                        {
                            var fieldData = (ComplexFloatData) fieldInfo.GetValue(skillEnergyConfig);

                            if (fieldData.Id.Equals(fieldId))
                            {
                                float baseValue = fieldData.BaseValue;

                                if (level == -1)
                                {
                                    return baseValue * outModificator;
                                }

                                foreach (var modificator in field.UpgradeLevels)
                                {
                                    if (modificator.Levels.Contains(level))
                                    {
                                        float value = (float) baseValue;

                                        foreach (var floatModificator in modificator.FloatModificators)
                                        {
                                            value = (float) floatModificator.ApplyTo(value, baseValue);
                                        }

                                        return value * outModificator;
                                    }
                                }

                                Debug.LogError($"Can't find modificator for level {level}");
                                return 0;
                            }
                        }
                    }

                    Debug.LogError("Cant find necessary field");
                    return 0;
                }
            }

            return 0;
        }

        /// <summary>
        /// Maps a characteristic to the aspect interface its value lives on; Damage, Ultimate and
        /// NotSetted fall to default and give null, which is why the caller dispatches Damage and
        /// Ultimate first.
        /// </summary>
        private static Type GetType(CharacteristicType type)
        {
            switch (type)
            {
                    case CharacteristicType.Health:
                        return typeof(IHealthAspect);
                    case CharacteristicType.Speed:
                        return typeof(IMovableAspect);
                    case CharacteristicType.Rage:
                        return typeof(IRageAspect);

                    // Linches
                    case CharacteristicType.ReinforcementSupport:
                    case CharacteristicType.ReinforcementAttackAutomatic:
                    case CharacteristicType.ReinforcementAttackMortar:
                    case CharacteristicType.ReinforcementAttackSaboteur:
                    case CharacteristicType.ReinforcementAttackSpecialForces:
                    case CharacteristicType.ReinforcementSupportHeal:

                        // Reinforcements and towers all share ISellableAspect, so only the
                        // characteristic id from GetCharacteristicId tells their upgrade configs
                        // apart.
                        return typeof(ISellableAspect);
                    // Towers
                    case CharacteristicType.TowerGround:
                    case CharacteristicType.TowerAir:
                    case CharacteristicType.TowerTesla:
                    case CharacteristicType.TowerRocket:
                    case CharacteristicType.TowerFlamethrower:
                        return typeof(ISellableAspect);
                    default:
                            return null;
            }
        }

        /// <summary>
        /// Inverse of GetCharacteristicType: each of the 16 named types maps to the string that
        /// GetCharacteristicType turns back into it, so the two switches must be edited together.
        /// Any other type, including NotSetted, gives an empty string, which the type overload
        /// treats as an error.
        /// </summary>
        public static string GetCharacteristicId(CharacteristicType type)
        {
            switch (type)
            {
                case CharacteristicType.Health:
                    return "Life";
                case CharacteristicType.Speed:
                    return "Speed";
                case CharacteristicType.Rage:
                    return "Rage";
                case CharacteristicType.Damage:
                    return "Damage";
                    case CharacteristicType.Ultimate:
                        return "Ultimate";
                    // Linches
                    case CharacteristicType.ReinforcementSupport:
                        return "reinforce-support_upgrade";
                    case CharacteristicType.ReinforcementAttackAutomatic:
                        return "reinforce-attack_upgrade";
                    case CharacteristicType.ReinforcementAttackMortar:
                        return "reinforce-attack-mortar_upgrade";
                    case CharacteristicType.ReinforcementAttackSaboteur:
                        return "reinforce-attack-emp_upgrade";
                    case CharacteristicType.ReinforcementAttackSpecialForces:
                        return "reinforce-attack-arm_upgrade";
                    case CharacteristicType.ReinforcementSupportHeal:
                        return "reinforce-support-heal_upgrade";
                    // Towers
                    case CharacteristicType.TowerAir:
                        return "Type_Air_upgrade";
                    case CharacteristicType.TowerFlamethrower:
                        return "Type_Flamethrower_upgrade";
                    case CharacteristicType.TowerGround:
                        return "Type_Ground_upgrade";
                    case CharacteristicType.TowerRocket:
                        return "Type_Rocket_upgrade";
                    case CharacteristicType.TowerTesla:
                        return "Type_Tesla_upgrade";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// The string switch matches exactly and is case-sensitive, so "life" gives NotSetted, and
        /// so does a null id, because null matches no case.
        /// </summary>
        public static CharacteristicType GetCharacteristicType(string characteristicId)
        {
            switch (characteristicId)
            {
                case "Life": return CharacteristicType.Health;
                case "Speed": return CharacteristicType.Speed;
                case "Damage": return CharacteristicType.Damage;
                case "Rage": return CharacteristicType.Rage;
                case "Ultimate": return CharacteristicType.Ultimate;
                case "reinforce-support_upgrade": return CharacteristicType.ReinforcementSupport;
                case "reinforce-attack_upgrade": return CharacteristicType.ReinforcementAttackAutomatic;
                case "reinforce-attack-mortar_upgrade": return CharacteristicType.ReinforcementAttackMortar;
                case "reinforce-attack-emp_upgrade": return CharacteristicType.ReinforcementAttackSaboteur;
                case "reinforce-attack-arm_upgrade": return CharacteristicType.ReinforcementAttackSpecialForces;
                case "reinforce-support-heal_upgrade": return CharacteristicType.ReinforcementSupportHeal;
                case "Type_Air_upgrade": return CharacteristicType.TowerAir;
                case "Type_Flamethrower_upgrade": return CharacteristicType.TowerFlamethrower;
                case "Type_Ground_upgrade": return CharacteristicType.TowerGround;
                case "Type_Rocket_upgrade": return CharacteristicType.TowerRocket;
                case "Type_Tesla_upgrade": return CharacteristicType.TowerTesla;
                default: return CharacteristicType.NotSetted;
            }
        }

        #endregion
    }
}
