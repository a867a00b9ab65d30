/*
 * Editor-authored ScriptableObject holding the pools and settings for generating characters. It
 * lists names, hero, gun, reinforcement, tower, skill and consumable configs, and a fallback
 * equipment config. It also sets how many extra guns, reinforcements and towers to produce, and
 * chances for hat and gun skins. It holds data only: nothing here reads or validates the arrays,
 * so empty or unassigned entries pass through unchanged.
 */
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using Core.GameLogic.Guns;
using System;
using UnityEngine;
using Core.GameLogic.Configures;

namespace Core.GameLogic.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "CharacterGenerationConfig",
        menuName = "Configs/OtherConfigs/CharacterGenerationConfig")]
    public class CharacterGenerationConfig : ScriptableObject
    {
        /// <summary>
        /// Fixed caps of 5, 3 and 2 items; as consts they cannot be edited per asset in the
        /// inspector.
        /// </summary>
        public const int MAX_COMMON_ITEMS = 5;
        public const int MAX_SKILL_ITEMS = 3;
        public const int MAX_CONSUMABLE_ITEMS = 2;

        [SerializeField]
        [Tooltip("Имена для сгененрированных игроков")]
        public string[] Names;

        [SerializeField]
        [Tooltip("Дефолтный конфиг эквипмента, если не найдётся нужный.")]
        [Header("Дефолтный Эквипмент")]
        public UserEquipmentAspectConfig DefaultEquipmentConfig;
        [SerializeField]
        [Tooltip("Конфиги героев, доступных для генерации.")]
        [Header("Персонажи")]
        public GameObjectConfig[] Characters;

        [SerializeField]
        public GunConfig[] GunsConfigs;

        [Tooltip("Конфиги подкреплений, доступных для генерации.")]
        [SerializeField]
        public GameObjectConfig[] Reinforcements;

        [Tooltip("Конфиги башен, доступных для генерации.")]
        [SerializeField]
        public GameObjectConfig[] Towers;

        [SerializeField]
        public SkillConfig[] SkillsConfigs;
        [SerializeField]
        [Tooltip("Конфиги скилов, доступных для генерации.")]
        [Header("Расходники")]
        public SkillConsumableConfig[] Consumables;

        [Header("Число доп. оружий.")]
        [SerializeField]
        [Tooltip("Число дополнительных оружек для генерации.")]
        public int CountOfAdditiveGuns = 1;

        [Header("Реинфорсменты")]
        [Tooltip("Число реинфорсментов для генерации.")]
        [SerializeField]
        public int CountOfReinforcements = 1;

        [Tooltip("Число башенок для генерации")]
        [SerializeField]
        [Header("Башни")]
        public int CountOfTowers = 1;

        /// <summary>
        /// Range(0, 1) limits the inspector slider, so both skin chances stay within 0 to 1 when
        /// edited there; both default to 0.33.
        /// </summary>
        [Range(0, 1)]
        [SerializeField]
        public float HatSkinChance = 0.33f;

        [SerializeField]
        [Range(0, 1)]
        public float GunSkinChance = 0.33f;
    }
}
