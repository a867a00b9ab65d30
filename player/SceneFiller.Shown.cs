// The start's part of reading a scene file, which is not written: the objects that the scene holds hidden until the
// code shows them, and the texts that lie under the holder that the code shows or hides.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Common.InventoryItem;
using Assets.Scripts.UI.CharacterUpgrade;
using Assets.Scripts.UI.LoadingScreen;
using Assets.Scripts.UI.Options;
using MiniGame;
using SolleTia.CharacterUpgrades;
using SolleTia.CharacterUpgrades.UI;
using SolleTia.DataProviders;
using UI.UGUI;
using UI.UGUI.Offers;
using UI.UGUI.Recommendations;
using UnityEngine;

namespace Player
{
    public sealed partial class SceneFiller
    {
        /// <summary>
        /// Only fields the given class declares itself, private ones too; fields of a base class
        /// are reached by the BaseType walk in Arrange, one class per step.
        /// </summary>
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>
        /// By the class that declares them, the fields whose objects the code shows (SetActive(true), or the value of a
        /// condition) when a condition holds: the scene holds them hidden. Those that the code hides only for a while
        /// (a layer under an open window, a button while a request waits) are not listed; they start shown.
        /// </summary>
        private static readonly Dictionary<Type, string[]> HiddenUntilShown = new Dictionary<Type, string[]>
        {
            [typeof(SeasonRewardPlaceholderHandler)] = new[] { "selectionFrame" },
            [typeof(SpeedUpHeroUpgradeWindow)] = new[] { "characteristicsUpgradeRemainingTime", "progressionObject" },
            [typeof(UILoadingBase)] = new[] { "leaveButton", "waitingLabel", "waitingTimer" },
            [typeof(ChestsPreviewPanelUIHandler)] = new[] { "panelForChests" },
            [typeof(FriendsPanel)] = new[] { "noFriendsLabel", "tutorialHint" },
            [typeof(MiniGameUI)] = new[] { "gameOverText", "jumpButton", "playButton", "resetButton" },
            [typeof(IncreaseCharacteristicsButton)] = new[] { "beginUpgradeBlock", "increaseOptionBlock", "maximumSprite", "speedUpUpgradeBlock", "timerObject" },
            [typeof(CharacterUpgradeBlock)] = new[] { "buyBillsWindow", "decreaseWarningObject", "notEnoughtChipsWarningWindow" },
            [typeof(UpgradeCharacteristicsElement)] = new[] { "decreaseButton" },
            [typeof(UpgradeItemLevelElement)] = new[] { "arrow", "currentMark", "lockedState", "reachedState" },
            [typeof(ArmoryPanel)] = new[] { "calibratingLayer", "upgradeLayer" },
            [typeof(ButtonSelector)] = new[] { "activeObject", "inactiveObject" },
            [typeof(CardUIHandler)] = new[] { "backHolder", "frontHolder" },
            [typeof(ChangeNameTabPanel)] = new[] { "freePriceLabel", "priceInfoHolder", "progressAnimation" },
            [typeof(CharacterEquipmentPanel)] = new[] { "InProgressIndicator" },
            [typeof(CharacterLobbyHandler)] = new[]
            {
                "allSettedChipsBlock", "chipsHolder", "freeCharactersObject", "levelLock", "partOfChipsSettedBlock", "playerHasChipsNotification",
                "priceHolder", "selectionSprite",
            },
            [typeof(CharacterSelectionPanel)] = new[] { "progression" },
            [typeof(CharactersPanel)] = new[] { "buyCharacterButton", "progressionObject", "upgradeCharacterButton" },
            [typeof(ChestUIHandler)] = new[] { "countBlock", "tapToOpenWindow", "timerWindow" },
            [typeof(ChooseChestPanel)] = new[] { "errorWindow" },
            [typeof(ClaimSeasonRewardsPanel)] = new[] { "chestSlotObject", "claimRewardsButton", "claimRewardsWindow", "closeRewardButton", "seasonRewardScreenTitle" },
            [typeof(CreateSolleTiaAccPanel)] = new[] { "progressSprite" },
            [typeof(EquipmentDescriptionCtrl)] = new[] { "priceLabel" },
            [typeof(EquipmentSelectorGridSelection)] = new[]
            {
                "aboutButton", "acceptBtn", "buyItemButton", "buyUnlockBtn", "startUnlockBtn", "upgradeButton", "upgradeNowButton",
                "waitingAnimationObject",
            },
            [typeof(FreeCharactersTimer)] = new[] { "loadingObject" },
            [typeof(FrontendChatMessageUIHandler)] = new[] { "friendIndicator", "friendNameLabel", "nameLabel" },
            [typeof(InviteHandler)] = new[] { "waitingIndicator" },
            [typeof(LinkAccountPanel)] = new[] { "inProgressLabel", "progressSpriteObject" },
            [typeof(LinkedAccountUIHandler)] = new[] { "linkedState", "notLinkedState", "progressState" },
            [typeof(MapSelectorPanel)] = new[] { "panel" },
            [typeof(MatchButtonController)] = new[]
            {
                "banText", "collectChipsNotification", "collectChipsToUnlockText", "descriptionsBlock", "inviteButton", "leaveButton", "matchButton",
                "notReadyButton", "readyButton", "startButton",
            },
            [typeof(MatchGamePanel)] = new[] { "versionOutDatedPanel" },
            [typeof(MatchPanelChestsUIHandler)] = new[] { "chestPreviewHolder", "chestsButton", "tokensChestsProgress" },
            [typeof(MinerInfoPanel)] = new[] { "content" },
            [typeof(MinerUIHandler)] = new[]
            {
                "activeBottomInfoPart", "activeMinerInfoPart", "bonusPart", "bottomPart", "claimButton", "closeButton", "commonInfoPart",
                "graphicHolder", "progressionObject",
            },
            [typeof(NotificationViewHandler)] = new[] { "cancelButton" },
            [typeof(ObsoleteSalingPanel)] = new[] { "progressSprite" },
            [typeof(OfferBoughtInfoPanel)] = new[] { "content" },
            [typeof(OfferUIHandler)] = new[] { "closeButton", "progressionObject", "rectMask2D" },
            [typeof(OffersPanel)] = new[] { "topLine" },
            [typeof(OffersPopupPanel)] = new[] { "panel" },
            [typeof(OpenChestPanel)] = new[] { "chest", "closeButton" },
            [typeof(QuestsBlockButton)] = new[] { "questWarningBlock", "questsReadyBlock" },
            [typeof(QuestsPanel)] = new[] { "questLoadingObject" },
            [typeof(QuestsUIHandler)] = new[] { "adsButton", "claimRewardButton", "progressObject", "swapButton" },
            [typeof(RankRatingEntryUIHandler)] = new[] { "negativeChangeSprite", "positiveChangeSprite" },
            [typeof(RecommendationsController)] = new[] { "reminderObject" },
            [typeof(RecoveryEmailWindow)] = new[] { "progressSprite" },
            [typeof(RedeemPanel)] = new[] { "backButton", "cardsBlock", "errorsBlock", "inputBlock", "loadingProgressBlock" },
            [typeof(ReportPlayerWindow)] = new[] { "sendButton" },
            [typeof(SelectEquipment)] = new[] { "pickYourWeaponsHintObject" },
            [typeof(SettingsPanel)] = new[] { "signOutButton" },
            [typeof(ShopClothesUIHandler)] = new[] { "newItemWarning" },
            [typeof(ShopCollectedProductUIHandler)] = new[] { "progress" },
            [typeof(ShopPanel)] = new[]
            {
                "btnGetInfo", "btnTakeOff", "btnTakeOn", "freeHardAdsButtonObject", "freeSoftAdsButtonObject", "noPremiumAdsWarning",
                "progressionSprite",
            },
            [typeof(ShopProductUIHandler)] = new[] { "exclusiveObj", "priceGDSprite", "priceMOSprite", "priceRMObj" },
            [typeof(SocialBoardPanel)] = new[]
            {
                "facebookLogoObject", "facebookSecondaryLogoObject", "vkSecondarylogoObject", "vklogoObject", "youtubeDefaultButtonObject",
                "youtubeRuButtonObject",
            },
            [typeof(SpectatorPanel)] = new[] { "breakBtn" },
            [typeof(StatisticsPanel)] = new[] { "friendsTable", "globalTable", "seasonPeriodLabel", "seasonTitleLabel", "waitingFriendsTableSprite", "waitingTableSprite" },
            [typeof(TipsShower)] = new[] { "defaultTipImage" },
            [typeof(UpgradeWarningConflictWindow)] = new[] { "freeUpgradeBlock", "loadingObject", "upgradeNowButton", "upgradePriceBlock" },
            [typeof(UpgradesDescriptionPanel)] = new[] { "commonUpgradesPanel", "immediateSpeedUpButton", "progressionObject", "weaponsUpgradesPanel" },
            [typeof(UserInfoPanel)] = new[]
            {
                "addFriendButton", "addFriendProgressSprite", "banButton", "banSuccessText", "infoWindow", "likeButton", "mutePlayerButton",
                "mutePlayerProgressSprite", "progressSprite", "reportButton", "unmutePlayerButton", "userPlayFabIdText",
            },
            [typeof(UserPanel)] = new[] { "existDeviceIdButton", "loginTypeAndroid", "loginTypeGameCenter", "newDeviceIdButton" },
            [typeof(WorkshopItemUIHandler)] = new[]
            {
                "charcaterIconsHolder", "contentAmountPanel", "factoryItemsHolder", "lockedContentPart", "lockedSlotPart", "progressionObject",
                "timerPanel",
            },
            [typeof(WorkshopLobbyButton)] = new[] { "readyIndicator" },
            [typeof(WorkshopPanel)] = new[] { "requestBlocker" },
            [typeof(WorkshopSpeedUpProductionWindow)] = new[] { "progressionObject" },
        };

        /// <summary>
        /// By the class that declares them, the texts (and a price's picture) that lie under the holder that the code shows or
        /// hides with them; "*" is all the others of the class, of a window that shows or hides its content as a whole.
        /// </summary>
        private static readonly Dictionary<Type, (string field, string holder)[]> UnderHolders = new Dictionary<Type, (string, string)[]>
        {
            // Each pair moves the field's object under the holder of the same class. Both must be
            // direct children of the component's object, named after their fields, or Made gives
            // null and nothing moves.
            [typeof(CharacterLobbyHandler)] = new[]
            {
                ("realPriceText", "priceHolder"), ("moneyPriceText", "priceHolder"), ("moneySprite", "priceHolder"), ("chipsPriceText", "chipsHolder"),
                ("levelLockText", "levelLock"), ("allSettedChipsText", "allSettedChipsBlock"), ("partSettedChipsText", "partOfChipsSettedBlock"),
            },
            [typeof(UIGameExitPanel)] = new[] { ("*", "content") },
            [typeof(MapSelectorPanel)] = new[] { ("*", "panel") },
            [typeof(MinerInfoPanel)] = new[] { ("*", "content") },
            [typeof(OfferBoughtInfoPanel)] = new[] { ("*", "content") },
            [typeof(OffersPopupPanel)] = new[] { ("*", "panel") },
            [typeof(WorkshopSpeedUpProductionWindow)] = new[] { ("*", "panel") },
            [typeof(MatchButtonController)] = new[]
            {
                ("collectChipsToUnlockCountText", "collectChipsToUnlockText"), ("chipImageholder", "collectChipsToUnlockText"),
                ("collectChipsNotification", "descriptionsBlock"), ("collectChipsToUnlockText", "descriptionsBlock"), ("banText", "descriptionsBlock"),
            },
            [typeof(QuestsBlockButton)] = new[] { ("questsReadCountText", "questsReadyBlock") },
            [typeof(ChestUIHandler)] = new[] { ("timerLabel", "timerWindow"), ("countText", "countBlock") },
            [typeof(IncreaseCharacteristicsButton)] = new[] { ("remainingTimeText", "timerObject") },
            [typeof(RedeemPanel)] = new[] { ("errorDescriptionLabel", "errorsBlock") },
        };

        /// <summary>Hides what the code shows on a condition, then puts the texts of the component's holders under them.</summary>
        private static void Arrange(Component component)
        {
            // Walks from the component's own class up through its bases until IsGameType fails, so
            // entries keyed by a base class also apply to derived components.
            for (Type type = component.GetType(); type != null && IsGameType(type); type = type.BaseType)
            {
                // Every name listed must be a field the keyed class declares itself; otherwise
                // GetField in Made gives null and reading it throws.
                if (HiddenUntilShown.TryGetValue(type, out string[] hidden))
                {
                    foreach (string field in hidden)
                    {
                        // A field whose object is not its own named child gives null here and is
                        // left as the scene has it.
                        Made(component, type, field)?.gameObject.SetActive(false);
                    }
                }

                // Hiding runs before the moves, so a text moved under a hidden holder stays active
                // itself but is hidden through its holder.
                if (UnderHolders.TryGetValue(type, out (string field, string holder)[] placed))
                {
                    foreach ((string field, string holder) in placed)
                    {
                        // Made needs the holder to still be a direct child of the component. A
                        // holder must therefore take its own texts before it is itself moved under
                        // another. For MatchButtonController, collectChipsToUnlockText takes its
                        // two entries before it moves under descriptionsBlock; in the reverse
                        // order those two would stay put.
                        Transform parent = Made(component, type, holder);
                        // "*" takes every field the class declares except the holder, including
                        // fields that hold no child; Made returns null for those, and they are
                        // skipped.
                        foreach (string name in field == "*" ? type.GetFields(Declared).Select(f => f.Name).Where(name => name != holder) : new[] { field })
                        {
                            Transform text = Made(component, type, name);
                            // If either side is missing, the text stays where it is.
                            if (text != null && parent != null)
                            {
                                // With worldPositionStays false, the local position, rotation and
                                // scale are kept, so the text's place is now measured from the
                                // holder.
                                text.SetParent(parent, false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>The object that the scene made for the field: a child of the component's object, named after the field; null if the field holds another.</summary>
        private static Transform Made(Component component, Type type, string field)
        {
            // An unset field gives null here, and then null from Made.
            object value = type.GetField(field, Declared).GetValue(component);
            // A GameObject field and a field of any Component type both lead to a transform; any
            // other value leads to null.
            Transform made = value is GameObject go ? go.transform : (value as Component)?.transform;
            // Unity's != null also counts a destroyed object as null. The parent and name checks
            // limit changes to the field's own direct child of that name.
            return made != null && made.parent == component.transform && made.name == field ? made : null;
        }
    }
}
