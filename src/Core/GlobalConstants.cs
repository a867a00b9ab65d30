/*
 * Groups the game's fixed values into nested classes, read as GlobalConstants.Group.Name: layer
 * numbers, stored-preference and matchmaking tag keys, analytics event and category names, shader
 * paths, and timing and progress numbers. Most members are const, and C# copies const values into
 * each calling assembly at compile time, so a change only reaches code that is rebuilt. The
 * Characters members are static fields instead and are read at run time. Several strings and
 * numbers recur under different groups; these are separate members that merely hold equal values,
 * so editing one leaves the others unchanged.
 */
using System.Collections.Generic;
using Core.Network;
using UnityEngine;

namespace Core
{
    public static class GlobalConstants
    {
        /// <summary>
        /// Distinct digit-only ids held as strings, so they compare as text rather than as numbers.
        /// </summary>
        public const string CasterProcessinId = "999";
        public const string TargetProcessingId = "998";
        /// <summary>
        /// Same value as GameObjectLayers.UNIT_GHOST.
        /// </summary>
        public const int GHOST_LAYER_INDEX = 11;
        /// <summary>
        /// Held as an int; at 30 frames per second each frame spans about 33.3 ms (1000 / 30).
        /// </summary>
        public const int TargetFrameRate = 30;

        public static class Animation
        {
            public const float MinimalMovementSpeed = 0.01f;
        }

        public static class Boss
        {
            /// <summary>
            /// Unity layers run from 0 to 31, so this is the highest index; its bit mask, 1
            /// &lt;&lt; 31, is a negative int (int.MinValue).
            /// </summary>
            public const int BossLayer = 31;
        }

        public static class BuildableAreasController
        {
            public const float RaycastMaxDistance = 100f;
        }

        public static class FireController
        {
            public const string RageAwardMult = "rageMult";
            public const string MagazinBulletsUnlimCount = "unlim";
        }

        public static class FogOfWarFaderConstants
        {
            /// <summary>
            /// Used as a comparison tolerance, 0.01 treats 0.995 and 1 as equal because their gap
            /// of 0.005 is below it.
            /// </summary>
            public const float MAX_TRANSPARENT_VALUE = 1f;
            public const float MIN_TRANSPARENT_VALUE = 0f;
            public const float FLOW_COMPARE_DELTA = 0.01f;
        }

        public static class Layers
        {
            /// <summary>
            /// Held as a layer name, unlike the int layer indices elsewhere in this class.
            /// </summary>
            public const string ShadowReceiver = "ShadowReceiver";
        }

        /// <summary>
        /// Indices 0, 1, 2, 4 and 5 match Unity's built-in layers Default, TransparentFX, Ignore
        /// Raycast, Water and UI; 3, 6 and 7 have no member here.
        /// </summary>
        public class GameObjectLayers
        {
            public const int DEFAULT = 0;
            public const int TRANSPARENT_FX = 1;
            public const int IGNORE_RAYCAST = 2;
            public const int WATER = 4;
            public const int UI = 5;
            public const int PROJECTILE = 8;
            public const int UNIT = 9;
            public const int HELPERS = 10;
            /// <summary>
            /// Equal to GHOST_LAYER_INDEX, while Player.GhostLayer is a different number (30).
            /// </summary>
            public const int UNIT_GHOST = 11;
            public const int SHADOW = 23;
            public const int SHADOW_RECEIVER = 24;
        }

        /// <summary>
        /// All constants related with localization
        /// </summary>
        public static class Localization
        {
            /// <summary>
            /// Values are snake_case keys rather than text shown to players; ShortDay and
            /// SMALL_DAYS are separate keys.
            /// </summary>
            public const string ShortDay = "common_days_short";
            public const string ShortHour = "common_hour";
            public const string SMALL_DAYS = "common_days_small";
            public const string SMALL_HOURS = "common_hour_small";
            public const string SMALL_MINUTES = "common_minute_small";
            public const string SMALL_SECONDS = "common_second_small";
        }

        public static class FogOfWar
        {
            /// <summary>
            /// Layer 17 appears in no other group of this class.
            /// </summary>
            public const int FogOfWarMaskLayer = 17;
        }

        public static class Matchmaking
        {
            /// <summary>
            /// A string, so versions compare as text: "1.10" and "1.1" are different values, and
            /// sorting them as strings is not numeric.
            /// </summary>
            public const string MATCH_BUILD_VERSION = "1.1";
            /// <summary>
            /// ServerVersion, ServerStatus, GameServersRegion and CohortIndex also appear as values
            /// in Matchmake, so either group yields the same key string.
            /// </summary>
            public const string TAGS_KEY_SERVER_VERSION = "ServerVersion";
            public const string TAGS_KEY_SERVER_STATUS = "ServerStatus";
            public const string TAGS_KEY_SERVER_REGION = "GameServersRegion";
            public const string TAGS_KEY_OPEN_FOR_CONNECT = "OpenForConnect";
            public const string COHORT_INDEX = "CohortIndex";
            public const string MATCH_TYPE = "MatchType";
        }

        public static class Metrica
        {
            /// <summary>
            /// The CurrencyItem values use this same slash between segments; for example,
            /// TIMER_CHEST is TIMER followed by "/Chest".
            /// </summary>
            public const string CATEGORY_SEPARATOR = "/";

            public static class CurrencyItem
            {
                public const string CALIBRATE = "Calibrate/Base";
                public const string UPGRADE = "Calibrate/Upgrade";
                public const string ALLUPGRADE = "Upgrade";
                public const string BATTLE = "Battle/Reward";
                public const string CHEST = "Open/Chest";
                public const string BUY = "Buy";
                public const string BUY_CHEST = "Buy/Chest";

                public const string TIMER = "Skip/Timer";
                public const string TIMER_CHEST = "Skip/Timer/Chest";
                public const string UNLOCK_ITEM = "Unlock";

                public const string ADS = "Freebie/Ads";
                public const string DAILY = "Freebie/Daily";
                public const string PROFILE = "Profile";
            }
            
            /// <summary>
            /// BATTLE_FINISH and PLAYER_BATTLE_FINISH hold the same string, so events sent under
            /// either name carry an identical event id.
            /// </summary>
            public static class EventName
            {
                public const string FIRST_LAUNCH = "first_launch";
                public const string HARD_CURRENCY = "hard_currency";
                public const string SOFT_CURRENCY = "soft_currency";
                public const string SHOW_HERO_SELECTION = "show_hero_selection";
                public const string START_HERO_SELECTION = "start_hero_selection";
                public const string FIRST_HERO_SELECTION = "first_hero_selection";
                public const string SKIP_TUTORIAL = "skip_tutorial_button";
                public const string TUTORIAL = "tutorial";
                public const string LEVEL_UP = "level_up";
                public const string BATTLE_FINISH = "player_battle_finish";
                public const string MATCHMAKING = "matchmaking";
                public const string OPEN_CHEST = "open_chest";
                public const string SHOP_ENTER = "shop_enter";
                public const string VIDEO_ADS_WATCH = "video_ads_watch";
                public const string PLAYER_BATTLE_START = "player_battle_start";
                public const string PERK_INSTALL = "perk_install";
                public const string CHANGE_NAME = "nick_change";
                public const string RATE_US = "rate_us";
                public const string SOCIAL_CONNECT = "social_connect";
                public const string OFFER = "offer";
                public const string PLAY_GAMES = "play_games_connect";
                public const string BATTLE_PERFORMANCE = "battle_performance";
                public const string HERO_SPAWN = "hero_spawn";
                public const string PLAYER_BATTLE_FINISH = "player_battle_finish";
                public const string QUEST_ACTION = "quest_action";
                public const string WORKSHOP_LEVEL_UP = "workshop_level_up";
                public const string WORKSHOP_CRAFT_START = "workshop_craft_start";
                public const string WORKSHOP_SKIP = "workshop_skip";
                public const string WORKSHOP_CRAFT_FINISH = "workshop_craft_finish";
                public const string WORKSHOP_TUTORIAL = "workshop_tutorial";
                public const string BUTTON_CLICK_BATTLE = "button_click_battle";
                public const string UPGRADE_HERO = "upgrade_hero";
                public const string UPGRADE_EQUIP = "upgrade_equip";
                public const string INSTALLATION = "installation";
                public const string TRANSACTION = "transaction";
                
            }
        }
        
        /// <summary>
        /// ServerStatusKey, ServerVersionKey, CohortIndex and GameServersRegion match the strings
        /// in Matchmaking, and the float members carry no unit in their type.
        /// </summary>
        public class Matchmake
        {
            public const string AllRangTag = "ART";
    
            public const string GameStartedTagKey = "IsGameStarted";
    
            public const string ServerStatusKey = "ServerStatus";
            public const string ServerVersionKey = "ServerVersion";
            public const string ServerGameModeKey = "ServerGameMode";
            public const string ServerRatingRange = "ServerRatingRange";
            public const string StartDate = "ServerStartDate";
            public const float CachedServersDelay = 4f;
            public const string CohortIndex = "CohortIndex";
            public const string RankTag = "RankTag";
            public const string LevelTag = "LevelIndex";
            public const string OnlyPartyTagKey = "OnlyParty";
    
            public const string RandomMatchType = "Random";
    
            public const string ServerGameStartTime = "ServerGameStartTime";
    
            public const string GameServersRegion = "GameServersRegion";
    
            public const float HeartbeatDelay = 60f;
            public const float ServerSearchDelay = 2.5f;
            public const float LimitStartServerTime = 60f;
            public const string PlayfabGameMode = "All";
            public const string CloseConnectionKey = "CloseConnection";
            public const string ClosePartyKey = "CloseParty";
            public const string NecessaryRecconectValue = "NeedToRecconect";
    
    
        }

        public class GameInfoDataContainer
        {
            public const string UsersTag = "Users";
        }
        
        public static class Player
        {
            /// <summary>
            /// PlayerLayer shares 10 with GameObjectLayers.HELPERS. PlayerObjectName and
            /// RemotePlayerObjectName are both "Player", so the object name alone doesn't tell
            /// local from remote.
            /// </summary>
            public const int RemotePlayerLayer = 13;
            public const int PlayerLayer = 10;
            public const int GhostLayer = 30;
            public const string PlayerObjectName = "Player";
            public const string RemotePlayerObjectName = "Player";
            public const float SyncDelayTime = 0.05f;
        }

        public static class Prefs
        {
            /// <summary>
            /// Renaming any key string here means lookups by the new key no longer find values
            /// stored under the old one.
            /// </summary>
            public const string PlayFabIdKey = "PlayFabId";

            /// <summary>
            /// The escaped \\ puts a single backslash in the value: GameConfigs\PrefsRevision.txt.
            /// </summary>
            public const string PrefsFileName = "GameConfigs\\PrefsRevision.txt";
            public const string PrefsConfigTitle = "PlayFabIdPrefs:";

            public const string LastServerLobbyId = "LastServerLobbyId";
            public const string LastServerMatchType = "LastServerMatchType";

            public const string PLAYER_PREFS_SEASON_INFO_KEY = "SeasonRewardsInfo";

            public const string CountShowRateUs = "CountShowRateUs";
            public const string BlockDataShowRateUs = "BlockDataShowRateUs";
            public const string BuildVersionRateUs = "BuildVersionRateUs";
            public const string ShowInCurrentBuild = "ShowInCurrentBuild";
            public const string BlockDataInYearRateUs = "BlockDataInYearRateUs";
            public const string UserLastSelectedMatchType = "UserLastMatchType";

            public const string DEVICE_ID = "deviceId";
            public const string DEVICE_ID_LAST_NAME = "devIdName";

            public const string PURCHASE_TICKETS = "PurchaseTickets";
        }

        public static class ScenesNames
        {
            public const string TutorialSceneName = "Tutorial_01v2";
        }
        
        /// <summary>
        /// These five strings equal the upgrade keys in InGameUserInfoParser (UpgradesDamage,
        /// UpgradesSpeed, UpgradesLife, UpgradesUltimate, UpgradesRage).
        /// </summary>
        public static class UpgradesCharacteristics
        {
            public const string DAMAGE = "Damage";
            public const string SPEED = "Speed";
            public const string LIFE = "Life";
            public const string ULTIMATE = "Ultimate";
            public const string RAGE = "Rage";
        }

        /// <summary>
        /// The Mobile/ values are Unity built-in shader names and the Custom/ ones are not built
        /// in. SHADER_AWAILABLE_FOR_FOG_ALPHA_BLEND and SHADER_AWAILABLE_MOBILE_PARTICLES hold the
        /// same path.
        /// </summary>
        public static class Shaders
        {
            public const string SHADER_PATH_ADDITIVE_GERALDIC_COLOR = "Custom/HSB_HSV_Colorpicker_Transparent";
            public const string SHADER_PATH_TRANSPARENT = "Custom/TransparentColored";
            public const string SHADER_PATH_ADDITIVE_COLOR = "Custom/VertexFlowingColoredEffect";
            public const string SHADER_PATH_ADDITIVE_COLOR_WITH_ALPHA = "Custom/VertexFlowingColoredEffectAlpha";
            public const string SHADER_PATH_GERALDIC = "Custom/HSB_HSV_Colorpicker";

            public const string SHADER_AWAILABLE_FOR_FOG_DIFFUSE = "Mobile/Diffuse";
            public const string SHADER_AWAILABLE_FOR_FOG_ALPHA_BLEND = "Mobile/Particles/Alpha Blended";
            public const string SHADER_AWAILABLE_FOR_FOG_BLEND = "Mobile/Mesh/Blend+Lighting";
            public const string SHADER_AWAILABLE_FOR_FOG_UNLIGHT = "Mobile/Unlit (Supports Lightmap)";

            public const string SHADER_AWAILABLE_MOBILE_PARTICLES = "Mobile/Particles/Alpha Blended";
        }

        public static class Tower
        {
            public const int MaxIdCount = 10000;
            public const float PendingRequestTimeToLive = 3f;
        }

        /// <summary>
        /// Static fields rather than const, so the list is one shared, mutable instance; an Add or
        /// Remove anywhere changes it for every reader.
        /// </summary>
        public class Characters
        {
            public static List<string> NotPremiumCharactersIds = new List<string>()
                {"Character-Bear", "Character-Hedgehog", "Character-Armorer", "Character-Scout", "Character-Raccoon", "Character-Skunk", "Character-Tank"};

            /// <summary>
            /// CHARACTER_BEAR is in the list above but CHARACTER_HOG is not, because the list has
            /// Character-Hedgehog; a Contains check gives true and false respectively.
            /// </summary>
            public static string CHARACTER_BEAR = "Character-Bear";
            public static string CHARACTER_HOG = "Character-Hog";
        }
        
        /// <summary>
        /// Several key strings repeat across sub-groups, such as "Damage" for upgrades and gun
        /// models and "Towers" for upgrades and equipment, so the key text alone doesn't tell which
        /// group it belongs to.
        /// </summary>
        public class InGameUserInfoParser
        {
            public const string UpgradesDamage = "Damage";
            public const string UpgradesSpeed = "Speed";
            public const string UpgradesLife = "Life";
            public const string UpgradesReinforcements = "Reinforcements";
            public const string UpgradesTowers = "Towers";
            public const string UpgradesUltimate = "Ultimate";
            public const string UpgradesPassive = "Passive";
            public const string UpgradesCooldown = "Cooldown";
            public const string UpgradesRage = "Rage";
            
            public const string GunModelId = "GunId";
            public const string GunModelDamage = "Damage";
            public const string GunModelClipSize = "ClipSize";
            public const string GunModelReloadTime = "ReloadTime"; 
            public const string GunModelPrototype = "Prototype"; 
            public const string GunModelPerks = "Perks"; 
            
            public const string EquipmentModelTowers = "Towers";
            public const string EquipmentModelAbilities = "Abilities";
            public const string EquipmentModelGuns = "Guns";
            public const string EquipmentModelReinforcements = "Reinforcements";
            public const string EquipmentModelConsumables = "Consumables";
            public const string EquipmentModelClothes = "Clothes";
            
            public const string PlayerModelUniqueId = "UniqueId";
            public const string PlayerModelRank = "PlayerRank";
            public const string PlayerModelUserName = "UserName";
            public const string PlayerModelSelectedCharacter = "SelectedCharacter";
            public const string PlayerModelEquipment = "PlayerEquipment";
            public const string PlayerModelUpgrades = "PlayerUpgrades";
            public const string PlayerModelTeam = "Team";
        }

        public class RankSystem
        {
            /// <summary>
            /// Three ascending thresholds (0, 3, 6) sit beside plain star counts from 2 to 5.
            /// </summary>
            public const int RankDivider = 1000;
            public const int ThreeStarsRank = 0;
            public const int FourStarsRank = 3;
            public const int FifthStarsRank = 6;
            public const int TwoStars = 2;
            public const int ThreeStars = 3;
            public const int FourStars = 4;
            public const int FiveStars = 5;
        }

        public class KickedEvents
        {
            /// <summary>
            /// Held as ints, unlike the float delays in the other groups.
            /// </summary>
            public const int WaitingForLeaveGameResponceTime = 2;
            public const int WaitingForLeaveGameResponceTimeOnFinishBoard = 1;
        }

        public class GunVisuals
        {
            public const int MaxStarsCount = 4;
            public const int StarMultiplyValue = 2;
            public const float StarValueCoefficient = 1.08f;
            public const float StarIncreaseValue = 0.1f;
        }
        
        public class PlayFabError
        {
            public const float PlayFabErrorDelay = 1f;
        }

        public class LoadingController
        {
            /// <summary>
            /// Fractions between 0 and 1; both unload steps share 0.3.
            /// </summary>
            public const float StartLoadingProgress = 0.1f;
            public const float YieldLoadingProgress = 0.2f;
            public const float UnloadAtlasesLoadingProgress = 0.3f;
            public const float UnloadUnusedResourcesLoadingProgress = 0.3f;
            public const float AsyncLoadDivideOffset = 0.55f;
            
            public const string LoadSceneInternalKey = "LoadSceneInternal";
            public const string UnloadNGUIAtlasesKey = "UnloadNGUIAtlasses";
            public const string UnloadUGUIAtlasesKey = "UnloadUGUIAtlasses";
            public const string UnloadUnusedResourcesKey = "UnloadUnusedResources";
        }
        
        public class Configs
        {
            public const string DefaultGameModeName = "GameModeContainer";
            public const string GameModeMenu = "Configs/Create GameModeContainer";
            public const int GameModeOrder = 1;
        }
        
        public class GunItem
        {
            public const float CompareDelta = 0.01f;
        }

        /// <summary>
        /// Each flag is a distinct power of two, so flags can be OR-ed together and tested with
        /// AND. For example, AllPlayersInfo | KillsInfo = 1 | 8 = 9, and all six together make 63,
        /// which still fits in a byte. C# widens byte | byte to int, so the result needs a (byte)
        /// cast.
        /// </summary>
        public class UserDataSerializationType
        {
            public const byte AllPlayersInfo = 1;
            public const byte MoneyInfo = 2;
            public const byte AssistsInfo = 4;
            public const byte KillsInfo = 8;
            public const byte DeathInfo = 16;
            public const byte LimitiveItemsInfo = 32;
        }
        
        public class CastSkillConstants
        {
            public const string BuyReinforcementSkillId = "BuyReinforcement";
            public const string BuyTowerSkillId = "BuyTower";
            
            public const string SkillDirectionId = "SDir";
        }
        
        public class Skills
        {
            public const string AdditionalContextForCreateObjectSkill = "ASC";
            public const string ReinforcementsWay = "ReinWay";
        }

        public class GameModes
        { 
            /// <summary>
            /// Captured mode allows 4 users per team; the other three modes allow 3.
            /// </summary>
            public const int MaxUsersInOneTeamForRandomGameMode = 3;
            public const int MaxUsersInOneTeamForDeathMatchForestGameMode = 3;
            public const int MaxUsersInOneTeamForCapturedGameMode = 4;
            public const int MaxUsersInOneTeamForWaterDefenseGameMode = 3;
        }

        public class Recconect
        {
            public const string RECONNECT_COROUTINE_NAME = "ReconnectCoroutine";
        }

        public class RatingHelper
        {
            public const string MMRStatistics = "MMRstat";
        }

        public class StartGameData
        {
            public const float HideUIAfterLoadingDelay = 5f;
        }
    }
}
