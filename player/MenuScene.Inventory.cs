// The start's copy of the "menu" scene: the hero upgrades', workshop's and equipment's objects and values.
using System;
using System.Linq;
using Assets.Scripts.UI.CharacterUpgrade;
using Assets.Scripts.UI.ResultScreen;
using Assets.Scripts.UI.UGUI;
using SolleTia.CharacterUpgrades;
using SolleTia.CharacterUpgrades.UI;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class MenuScene
    {
        private static readonly string[] Characteristics = { "Damage", "Speed", "Life", "Ultimate", "Rage" };

        private static void InventoryWindows(GameObject canvas, GameObject matchPanel, UIFactory factory)
        {
            // The match panel's upgrades button opens the hero upgrades window with its fade.
            Button(matchPanel, nameof(MatchGamePanel.ShowUpgradesPanel), () => matchPanel.GetComponent<MatchGamePanel>().ShowUpgradesPanel(false));
            UpgradesWindow(canvas.transform.Find(nameof(CharacterUpgradeBlock)).gameObject);
            // The heroes' upgrade values read the lobby's info container.
            NewObject(nameof(UIInfoContainer), canvas.transform, true, typeof(UIInfoContainer));
            Resources.Register(NotificationViewManager.INSUFFICIENT_FUNDS_VIEW_PREFAB_RESOURCE, Prefab("InsufficientFunds", typeof(InsufficientFundsWindow)));
            Resources.Register(NotificationViewManager.PREMIUM_UNLOCK_WORKSHOP_SLOTS_WARNING_PREFAB_RESOURCE, Prefab("WorkshopSlotsWarning", typeof(PremiumWorkshopSlotsWarningWindow)));
            Workshop(canvas.transform.Find(nameof(WorkshopPanel)).gameObject, matchPanel);
            var graphics = (UIFactory.GraphicSet[])BootScenes.FindField(typeof(UIFactory), "graphicSets").GetValue(factory);
            BootScenes.Set(factory, "graphicSets", graphics.Append(Graphics(UIFactory.GraphicType.Workshop, "Consum-Medkit")).ToArray());
        }

        /// <summary>
        /// The hero upgrades window: the hero's rank, a line for each characteristic with its increase button, the chips
        /// window with its packs, the speed-up and conflict windows with a picture for each characteristic.
        /// </summary>
        private static void UpgradesWindow(GameObject window)
        {
            var block = window.GetComponent<CharacterUpgradeBlock>();
            window.AddComponent<CanvasGroup>();
            var rank = NewObject("rankGetter", window.transform, true, typeof(RectTransform), typeof(RankGetter));
            BootScenes.Set(rank.GetComponent<RankGetter>(), "prefab", RankPrefab().GetComponent<UIRankHandler>());
            BootScenes.Set(block, "rankGetter", rank.GetComponent<RankGetter>());
            // The counter's clip repeats while a line grows, the finish clip ends it.
            BootScenes.Set(block, "upgradeCounterAudioClip", new AudioClip { name = "upgradeCounter", length = 0.1f });
            BootScenes.Set(block, "upgradeFinishAudioClip", new AudioClip { name = "upgradeFinish", length = 0.5f });
            BootScenes.Set(block, "loadingObject", NewObject("loadingObject", window.transform, false, typeof(RectTransform), typeof(Animator)));
            BootScenes.Set(block, "upgradeCharacteristicsElements", Characteristics.Select(name =>
            {
                var element = NewObject(name, window.transform, true, typeof(RectTransform), typeof(UpgradeCharacteristicsElement));
                BootScenes.Set(element.GetComponent<UpgradeCharacteristicsElement>(), "characteristicsName", name);
                BootScenes.Set(element.GetComponent<UpgradeCharacteristicsElement>(), "increaseCharacteristicsButton",
                    NewObject("increase", element.transform, true, typeof(RectTransform), typeof(Image), typeof(Button), typeof(IncreaseCharacteristicsButton)).GetComponent<IncreaseCharacteristicsButton>());
                var line = NewObject("line", element.transform, true, typeof(RectTransform), typeof(UpgradeStatsLineController)).GetComponent<UpgradeStatsLineController>();
                foreach (string field in new[] { "currentLine", "predictionLine" })
                {
                    ((UpgradeStatsLine)BootScenes.FindField(line.GetType(), field).GetValue(line)).ProgressImage = NewObject(field, line.transform, true, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
                }

                BootScenes.Set(line, "nextValueTextRectTransform", Label(line.gameObject, "nextValue").rectTransform);
                BootScenes.Set(element.GetComponent<UpgradeCharacteristicsElement>(), "upgradeStatsLineController", line);
                return element.GetComponent<UpgradeCharacteristicsElement>();
            }).ToArray());

            GameObject chips = NewObject("buyChipsWindow", window.transform, false, typeof(RectTransform));
            BootScenes.Set(block, "buyChipsWindow", chips);
            Button(chips, nameof(CharacterUpgradeBlock.BuyAdditionalChips), () => block.BuyAdditionalChips(true));
            BootScenes.Set(block, "buyChipsButtons", new[] { 5, 10 }.Select(count => new BuyChipPackButtonWithCount
            {
                ChipsCount = count,
                PackButton = NewObject("pack" + count, chips.transform, true, typeof(RectTransform), typeof(Button), typeof(BuyChipPackButton)).GetComponent<BuyChipPackButton>(),
            }).ToArray());

            foreach ((string field, Type type) in new[] { ("speedUpHeroUpgradeWindow", typeof(SpeedUpHeroUpgradeWindow)), ("upgradeConflictWindow", typeof(ConflictWindowInCharacterUpgradeBlock)) })
            {
                GameObject go = NewObject(field, window.transform, false, typeof(RectTransform), type);
                // The windows' own record type of a characteristic's name, text and pictures.
                Type record = BootScenes.FindField(type, "characteristicsTypes").FieldType.GetElementType();
                Array types = Array.CreateInstance(record, Characteristics.Length);
                for (int i = 0; i < types.Length; i++)
                {
                    object value = Activator.CreateInstance(record);
                    foreach ((string name, object set) in new (string, object)[]
                    {
                        ("CharacteristicsId", Characteristics[i]), ("CharacteristicsTranslation", "upgrades_" + Characteristics[i].ToLowerInvariant()),
                        ("CharacteristicsImage", NewObject(Characteristics[i], go.transform, true, typeof(RectTransform), typeof(Image)).GetComponent<Image>()),
                        ("RightCharacteristicsImage", NewObject(Characteristics[i] + "Requested", go.transform, true, typeof(RectTransform), typeof(Image)).GetComponent<Image>()),
                    })
                    {
                        BootScenes.Set(value, name, set);
                    }

                    types.SetValue(value, i);
                }

                BootScenes.Set(go.GetComponent(type), "characteristicsTypes", types);
                BootScenes.Set(block, field, go.GetComponent(type));
            }

            BootScenes.Set(block.transform.Find("speedUpHeroUpgradeWindow").GetComponent<SpeedUpHeroUpgradeWindow>(), "adsButton",
                NewObject("adsButton", block.transform.Find("speedUpHeroUpgradeWindow"), true, typeof(RectTransform), typeof(Button), typeof(AdsButton)).GetComponent<AdsButton>());
        }

        /// <summary>
        /// The workshop waits open with its content hidden: the tabs, the queue's slots and a template of an item or slot
        /// with a button for each of its states; the speed-up window and the rewards panel beside it; the lobby's workshop button.
        /// </summary>
        private static void Workshop(GameObject workshop, GameObject matchPanel)
        {
            var panel = workshop.GetComponent<WorkshopPanel>();
            GameObject main = NewObject("mainPanel", workshop.transform, false, typeof(RectTransform));
            BootScenes.Set(panel, "mainPanel", main);
            foreach (string field in new[] { "chipsTab", "resourcesTab", "slotsHolder" })
            {
                BootScenes.Set(panel, field, NewObject(field, main.transform, true, typeof(RectTransform)));
            }

            Button(main, "ShowChips", () => panel.ShowMainPanel(WorkshopShowOption.Chips));
            Button(main, "ShowResources", () => panel.ShowMainPanel(WorkshopShowOption.Resources));
            GameObject item = Prefab("WorkshopItem", typeof(WorkshopItemUIHandler));
            BootScenes.Set(item.GetComponent<WorkshopItemUIHandler>(), "buttonsInfo", new[]
            {
                (WorkshopHandlerState.ReadyForProduction, nameof(WorkshopItemUIHandler.OnAddButtonClick)),
                (WorkshopHandlerState.InProduction, nameof(WorkshopItemUIHandler.OnInstantProdecuButtonClick)),
                (WorkshopHandlerState.InProductionReady, nameof(WorkshopItemUIHandler.OnInstantProdecuButtonClick)),
                (WorkshopHandlerState.Produced, nameof(WorkshopItemUIHandler.OnGetButtonClick)),
            }.Select(state =>
            {
                var info = new WorkShopButtonsInfo();
                GameObject button = item.transform.Find(state.Item2).gameObject;
                BootScenes.Set(info, "handlerState", state.Item1);
                BootScenes.Set(info, "button", button);
                BootScenes.Set(info, "priceText", button.transform.Find("price")?.GetComponent<Text>() ?? Label(button, "price"));
                return info;
            }).ToArray());
            BootScenes.Set(panel, "itemPrefab", item.GetComponent<WorkshopItemUIHandler>());
            BootScenes.Set(panel, "workshopRewardPrefab", Prefab("WorkshopReward", typeof(WorkshopCurrencyPreview)));

            var speedUp = NewObject(nameof(WorkshopSpeedUpProductionWindow), workshop.transform, true, typeof(RectTransform), typeof(WorkshopSpeedUpProductionWindow));
            BootScenes.Set(speedUp.GetComponent<WorkshopSpeedUpProductionWindow>(), "panel", NewObject("panel", speedUp.transform, false, typeof(RectTransform)));
            BootScenes.Set(speedUp.GetComponent<WorkshopSpeedUpProductionWindow>(), "adsButton", NewObject("adsButton", speedUp.transform, true, typeof(RectTransform), typeof(Button), typeof(AdsButton)).GetComponent<AdsButton>());
            var rewards = NewObject(nameof(WorkshopRewardsPanel), workshop.transform, true, typeof(RectTransform), typeof(WorkshopRewardsPanel));
            foreach ((string field, string container) in new[] { ("producedItemsPanel", "producedItemsContainer"), ("rewardedItemsPanel", "rewardedItemsContainer") })
            {
                GameObject shown = NewObject(field, rewards.transform, false, typeof(RectTransform));
                BootScenes.Set(rewards.GetComponent<WorkshopRewardsPanel>(), field, shown);
                BootScenes.Set(rewards.GetComponent<WorkshopRewardsPanel>(), container, NewObject(container, shown.transform, true, typeof(RectTransform)));
            }

            workshop.SetActive(true);
            var lobbyButton = NewObject(nameof(WorkshopLobbyButton), matchPanel.transform, true, typeof(RectTransform), typeof(WorkshopLobbyButton));
            Button(lobbyButton, nameof(WorkshopLobbyButton.OnClick), () => lobbyButton.GetComponent<WorkshopLobbyButton>().OnClick());
            BootScenes.Set(lobbyButton.GetComponent<WorkshopLobbyButton>(), "mainButton", lobbyButton.transform.Find(nameof(WorkshopLobbyButton.OnClick)).GetComponent<Button>());
        }

        /// <summary>The rank badge: one back, and the tier marks' places for one to five tiers.</summary>
        private static GameObject RankPrefab()
        {
            GameObject prefab = Template("Rank", typeof(Animator), typeof(UIRankHandler));
            var rank = prefab.GetComponent<UIRankHandler>();
            rank.backSprites = new[] { new UIRankHandler.RankBackSprite { rankBack = Child(prefab, "rankBack", Vector3.zero, typeof(Image)) } };
            rank.rankTierProgressSprites = new[] { new UIRankHandler.RankTierProgressSprite { rankTierProgressElement = Prefab("tier", typeof(Image)) } };
            rank.rankTierProgressPositions = Enumerable.Range(1, 5).Select(count => new UIRankHandler.StarPositions
            {
                positions = Enumerable.Range(0, count).Select(i => Child(prefab, $"tiers{count}_{i}", Vector3.zero).transform).ToArray(),
            }).ToArray();
            SceneFiller.Fill(prefab);
            return prefab;
        }

        private static void Button(GameObject parent, string name, Action click)
        {
            NewObject(name, parent.transform, true, typeof(RectTransform), typeof(Button)).GetComponent<Button>().onClick.AddListener(() => click());
        }
    }
}
