/*
 * Holds compile-time constants for the UI, grouped into nested classes by area: text config
 * affixes, localization keys, upgrade limits, PlayFab item classes and custom-data keys, offer
 * banner contents and tags. It has no logic. C# copies const values into each caller at compile
 * time, so a changed value only reaches code that is rebuilt.
 */
namespace UI.UGUI
{
    public class UGUIConstants
    {
        /// <summary>
        /// The value ends without a separator, so any suffix appended to it follows "Lvl" directly,
        /// for example "checkedGuestOnlyLvl3" for a suffix of 3.
        /// </summary>
        public const string GUEST_ONLY_CHECKED_PLAYER_PREFS_PREFIX = "checkedGuestOnlyLvl";

        ////////// Текстовые конфиги //////////

        public class Configs
        {
            /// <summary>
            /// Prefixes end with an underscore and postfixes start with one, so prefix + id +
            /// postfix keeps single separators: an id of "x" gives
            /// "character_x_description_ultimate".
            /// </summary>
            public const string CHARACTER_PREFIX = "character_";
            public const string CHARACTER_DESCRIPTION_ULTIMATE_POSTFIX = "_description_ultimate";
            public const string CHARACTER_DESCRIPTION_PASSIVE_POSTFIX = "_description_traits";

            /// <summary>
            /// The code does not tie TITLE_POSTFIX and DESCRIPTION_POSTFIX to this prefix; with an
            /// id of "x" they would yield "glossary_abilities_x_title" and
            /// "glossary_abilities_x_description".
            /// </summary>
            public const string GLOSSARY_ABILITIES_PREFIX = "glossary_abilities_";
            public const string TITLE_POSTFIX = "_title";
            public const string DESCRIPTION_POSTFIX = "_description";
        }

        public class LocalizationKeys
        {
            /// <summary>
            /// Constant names and their string values differ in wording, for example
            /// ABILITY_CATEGORY holds "finish_board_ability", so search by value when tracing where
            /// a key is used.
            /// </summary>
            public const string BUY_PREMIUM_KEY = "characters_menu_hero_available_to_premium_owners";
            public const string BUY_TO_UNLOCK_KEY = "characters_menu_buy_to_unlock";
            public const string COMMON_DAYS_KEY = "common_days";
            public const string COLLECT_CHIPS_KEY = "characters_menu_chips_to_unlock";
            public const string CHARACTER_AT_LEVEL_UNLOCK = "characters_menu_choose_hero_at_level";
            public const string DEATHMATCH_FOREST_TUTORIAL_RULES = "tutorial_schematic_rules_tdm_victory_conditions";
            public const string CONSUMABLES_PIECES = "consumables_pieces";

            public const string REQUIRE_LEVEL = "inventory_requires_level";
            public const string WEAPON_CATEGORY = "glossary_weapon_category_label";
            public const string ABILITY_CATEGORY = "finish_board_ability";
            public const string CHARACTER_CATEGORY = "finish_board_hero";
            public const string ULTIMATE_CATEGORY = "character_upgrade_ultimate";
            public const string PASSIVE_CATEGORY = "character_upgrade_trait";

            public const string EQUIP_WAIT_FOR_BUYING_CHARACTER = "switch_character_upgrade_hero_after_purchase";
            public const string ADS_NOT_AVAILABLE = "advertisement_not_available";
            public const string ADS_NEED_MORE_BATTLES = "advertisement_fights_required";
            public const string ADS_DAILY_REWARD = "advertisement_increase_reward_by";
            public const string ADS_SPEED_UP_MINUTES = "advertisement_reduce";
            public const string ADS_SPEED_UP_UPGRADE_QUESTION = "advertisement_speed_up_upgrade";
            public const string ADS_PREMIUM_PROLONG = "premium_extend_by_minutes";
            public const string ADS_ADD_PROGRESS = "advertisement_add_progress";

            public const string TOP_LINE_COMMON_OFFERS = "offers_limited_time_offer";
            public const string TOP_LINE_SUCCESFULL_PURCHASE = "offers_purchase_successful";

            public const string CURRENCY_DETAILS = "chests_parts_label";
            public const string CURRENCY_MONEY = "chests_bills_label";
        }

        ////////// ПЕРСОНАЖИ //////////

        public class Upgrades
        {
            /// <summary>
            /// The item cap (13) and the displayed cap (15) are separate values, and neither is
            /// derived from the other.
            /// </summary>
            public const int MaxItemsUpgradeLevel = 13;
            public const int MaxVisualItemUpgradeLevel = 15;

            /// <summary>
            /// Hand-written text form of MaxVisualItemUpgradeLevel; nothing links the two, so a
            /// change to one must be made to the other.
            /// </summary>
            public const string MaxLevelVisualString = "/15";

            public const string AbilitiesCharacteristicsName = "abilities";
            public const string TowersCharacteristicsName = "towers";
            public const string ReinforcementsCharacteristicsName = "reinforcements";
            public const string GunsCharacteristicsName = "guns";

            public const string NotAvailableString = "-";
        }

        ////////// PLAYFAB //////////

        public class PlayFab
        {
            /// <summary>
            /// Item class values mix lowercase, PascalCase and hyphenated forms, so each must stay
            /// exactly as written; CHIP_ITEM_CLASS, for one, is "PersonalChip".
            /// </summary>
            public const string CHARACTER_ITEM_CLASS = "character";
            public const string PREMIUM_ITEM_CLASS = "premium";
            public const string CLOTHES_ITEM_CLASS = "clothes";
            public const string CURRENCY_ITEM_CLASS = "currency";
            public const string CHIP_ITEM_CLASS = "PersonalChip";
            public const string GUN_PERKS_ITEM_CLASS = "GunPerk";
            public const string GUN_ITEM_CLASS = "Gun";
            public const string CONSUMABLE_ITEM_CLASS = "ConsumItem";
            public const string DEFAULT_PURCHASABLE_INAP_CLASS = "buyable-item";
            public const string BUYABLE_CHARACTER_CLASS = "buyable-character";
            public const string BUYABLE_MINER_CLASS = "buyable-miner";

            /// <summary>
            /// These are keys, not item classes, and their casing also varies, from "inapClass" to
            /// "MaxCountLimit".
            /// </summary>
            public const string OVERRIDING_INAP_KEY = "inapClass";
            public const string WORKSHOP_ITEM_INFO_KEY = "workshopInfo";
            public const string WORKSHOP_SETTINGS_KEY = "workshopSettings";
            public const string CUSTOM_DATA_CODE_COUNT_LIMIT = "MaxCountLimit";
            public const string ADS_INFO_KEY = "adsInfo";
            public const string OLD_PRICE_KEY = "OldPrice";

            /// <summary>
            /// This is the only constant here named for title data; its value "winMatchChest" is
            /// camelCase like the keys above.
            /// </summary>
            public const string TITLE_DATA_WIN_MATCH_CHEST_PARAMETER = "winMatchChest";
        }

        ////////// Специальные предложения //////////

        public class Offers
        {
            /// <summary>
            /// Banner contents are lowercase; "characters" here differs from the "character" item
            /// class, while "premium" equals PlayFab.PREMIUM_ITEM_CLASS.
            /// </summary>
            public const string OFFERS_BANNER_CONTENT_CHARACTERS = "characters";
            public const string OFFERS_BANNER_CONTENT_CHIPS = "chips";
            public const string OFFERS_BANNER_CONTENT_SKINS = "skins";
            public const string OFFERS_BANNER_CONTENT_PREMIUM = "premium";
            public const string OFFERS_BANNER_CONTENT_BILLS = "bills";
        }

        ////////// Теги //////////

        public class Tags
        {
            public const string SHOP_PREMIUM_TAG = "shop-prem";
            public const string ANDROID_TAG = "android";
            public const string IOS_TAG = "ios";
            public const string PURCHASABLE_ITEM_TAG = "purchasable";
            public const string PRODUCIBLE_ITEM_TAG = "producible";
        }
    }
}
