// The start's copy of the "battle" scene and of the battle's assets, which are not written as files: the scene's root
// objects and the values that the scene sets on them (SceneFiller fills the rest), and the network prefabs and the
// configs of the objects that the match server spawns, in their plainest form.
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.UI.Chat;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Abilities;
using Assets.Scripts.UI.Healthbars;
using Assets.Scripts.UI.MiniMap;
using Assets.Scripts.UI.LoadingScreen;
using Assets.Scripts.UI.Options;
using Assets.Scripts.UI.ProductEntitlementByCharacter;
using Assets.Scripts.UI.Progress;
using Assets.Scripts.UI.ResultScreen;
using Assets.Scripts.UI.UGUI.HUD;
using Core.ComplexValue;
using Core.GameLogic;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Aspects.HealthAspects;
using Core.GameLogic.Aspects.ControlAspects;
using Core.GameLogic.Configs;
using Core.GameLogic.Configures;
using Core.GameLogic.GameModes;
using Core.GameLogic.GameModes.DeathMatch;
using Core.GameLogic.GameModes.WaterDefence;
using Core;
using Core.Network;
using Core.GameLogic.GameObjects;
using Core.GameLogic.InGameMessages;
using Core.GameLogic.ObjectModel;
using Core.GameLogic.UI;
using Core.UI.SlotsElements;
using Core.GameLogic.Guns;
using Assets.Scripts.UI.MiniMap.Indicators;
using Core.Configs.FireConfigs;
using Core.GameLogic.Aspects.Configs.AIConfigs;
using Core.GameLogic.Modifiers.Configs;
using Core.MinimapPing;
using Core.Groups;
using Newtonsoft.Json.Linq;
using PlayFab;
using Scripts.Core.GameLogic.Aspects;
using Tutorial.UGUI;
using UI.Configs;
using UI.UGUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;

namespace Player
{
    public static partial class BattleScene
    {
        /// <summary>The scene ids of the battle's time controller and messages controller, as the scene file gives them to the scene's network objects.</summary>
        public const int TimeControllerSceneId = 1;
        public const int MessagesSceneId = 2;
        /// <summary>The scene id of the mode's water controller.</summary>
        public const int WaterSceneId = 3;

        /// <summary>The network prefabs: one per kind of object that the server spawns, as the prefabs' config lists them.</summary>
        public static NetworkObjectPrefabsConfig Prefabs { get; private set; }

        /// <summary>The objects' configs: the user object, and a unit for each hero of the catalog.</summary>
        public static GameObjectConfig[] Configs { get; private set; }

        /// <summary>The guns: the sword that every hero carries.</summary>
        public static GunConfig[] Guns { get; private set; }

        /// <summary>The heroes' abilities, three each, and a common one; each hero's ultimate; the title's consumables.</summary>
        public static SkillConfig[] Skills { get; private set; }

        /// <summary>The title's unlockable items ("unlockableItemsInfo"), by type, a row each that starts with its id.</summary>
        private static JObject UnlockableItems => JObject.Parse(PlayFabBackEnd.TitleData["unlockableItemsInfo"]);

        /// <summary>The affectors that the game's rules put on units: a stun, with its icon over the unit.</summary>
        public static AffectorConfig[] Affectors { get; private set; }

        /// <summary>Makes the battle's assets, which the client and the match server share.</summary>
        public static void CreateAssets()
        {
            Prefabs = ScriptableObject.CreateInstance<NetworkObjectPrefabsConfig>();
            GameObject unitPrefab = NetworkPrefab("NetworkUnit", GameObjectType.Unit);
            // The units are on a layer of their own, apart from the ground's (the default layer, which the tap's ray down asks for).
            unitPrefab.layer = 8;
            Prefabs.NetworkObjectsPrefabs = new[]
            {
                NetworkPrefab("UserObject", GameObjectType.UserObject), unitPrefab, NetworkPrefab("NetworkTower", GameObjectType.Tower),
            };

            // The money that each player has to buy towers and reinforcements with at the start of a match.
            var userData = Aspect<UserDataAspectConfig>();
            userData.StartMoneyCount = 100;
            var configs = new List<GameObjectConfig>
            {
                Config("User", GameObjectType.UserObject, ObjectGroup.UserObject, new AspectConfig[] { Aspect<UserUIAspectConfig>() },
                    userData, Aspect<UserUnitRespawnControlConfig>(), Aspect<PlayerControlAspectConfig>(), Aspect<InGameMessagesControlAspectConfig>(), Aspect<TeamAspectConfig>(),
                    Aspect<UserEquipmentAspectConfig>()),
                // A bot's user object: the AI's control instead of the player's.
                Config("UserBot", GameObjectType.UserObject, ObjectGroup.UserObject, new AspectConfig[] { Aspect<UserUIAspectConfig>() },
                    userData, Aspect<UserUnitRespawnControlConfig>(), Aspect<AIControlAspectConfig>(), Aspect<TeamAspectConfig>()),
            };
            var indicator = Prefab("unitIndicator", typeof(RectTransform), typeof(UIMiniMapIndicator));
            SceneFiller.Fill(indicator);
            var minimap = Aspect<MinimapIndicatorAspectConfig>();
            minimap.indicatorPrefab = indicator.GetComponent<UIMiniMapIndicator>();
            var sword = ScriptableObject.CreateInstance<GunConfig>();
            sword.name = "Gun-Sword";
            // The sword's strikes spend its energy, which comes back as it reloads.
            sword.AmmoModuleConfig = ScriptableObject.CreateInstance<GunEnergyAmmoModuleConfig>();
            sword.TargetingConfig = ScriptableObject.CreateInstance<Core.Configs.TargetingSystem.TargetingConfig>();
            BootScenes.Set(sword, "playFabId", sword.name);
            sword.DamageModuleConfig = DamageModule(10);
            // A common ability, which any hero may take from level 1.
            var skills = new List<SkillConfig> { Skill("Ability-Dash") };
            var ultimates = new List<SkillConfig>();
            var heroes = new List<GameObjectConfig>();
            foreach (string hero in PlayFabBackEnd.Catalogs.Values.SelectMany(c => c).Where(i => i.ItemClass == "character").Select(i => i.ItemId).Distinct())
            {
                var equipment = Aspect<UserEquipmentAspectConfig>();
                equipment.AvaileableGunsConfigs = new[] { sword };
                equipment.AvaileableSkillsConfigs = Enumerable.Range(1, 3).Select(i => Skill($"{hero}-Ability{i}")).ToArray();
                skills.AddRange(equipment.AvaileableSkillsConfigs);
                // The hero's ultimate, whose energy fills in 50 seconds of the match.
                var ultimate = ScriptableObject.CreateInstance<SkillEnergyConfig>();
                ultimate.EnergyPerSecond = 2;
                ultimates.Add(equipment.UltimateSkillConfig = Skill(hero + "-Ultimate", ultimate));
                var health = Aspect<HealthAspectConfig>();
                health.MaxHealth.BaseValue = 100;
                // The hero's rage: up to 100, gained at the rates of the aspect's own defaults.
                var rage = Aspect<RageAspectConfig>();
                rage.MaxRage.BaseValue = 100;
                foreach (ComplexFloatData rate in new[] { rage.ChangingRagePerIteration, rage.RagePerDealingDamage, rage.RagePerDealingHeal, rage.RagePerReceivedDamage, rage.RageByWeaponInSecond })
                {
                    rate.BaseValue = 1;
                }

                GameObjectConfig unit = Config(hero, GameObjectType.Unit, ObjectGroup.Player, new AspectConfig[] { Aspect<HealthVisualAspectConfig>(), minimap, UnitVisual() },
                    health, Aspect<TeamAspectConfig>(), equipment, Aspect<UserUnitControlAspectConfig>(), Aspect<ClassicMovableAspectConfig>(),
                    Aspect<FaceDirectionAspectConfig>(), Aspect<ReceiveAffectorAspectConfig>(), Aspect<FireControlAspectConfig>(), Aspect<CastSkillsAspectConfig>(),
                    Aspect<FogOfWarActorAspectConfig>(), UnitCollider(), rage);
                BootScenes.Set(unit, "playFabId", hero);
                heroes.Add(unit);
            }

            configs.AddRange(heroes);

            // The battle UI's singletons, which it loads by path, as the build's Resources folder holds them.
            foreach (Type singleton in new[] { typeof(UIButtonFactory), typeof(UISpriteManager) })
            {
                GameObject prefab = Prefab(singleton.Name, singleton);
                SceneFiller.Fill(prefab);
                Resources.Register("Singletones/" + singleton.Name, prefab.GetComponent(singleton));
            }

            var stun = ScriptableObject.CreateInstance<StunAffectorConfig>();
            stun.name = "Affector-Stun";
            stun.AffectorTags = new[] { AffectorTag.Negative };
            stun.IconAffector = ScriptableObject.CreateInstance<IconAffectorConfig>();
            stun.IconAffector.IconAffector = new Sprite { name = "stun" };
            Affectors = new AffectorConfig[] { stun };

            configs.AddRange(ObjectConfigs());
            Upgrades = Upgrades.Concat(HeroUpgrades(heroes)).ToArray();
            Configs = configs.ToArray();
            Guns = new[] { sword };
            // The title's consumables, which a loadout's consumable slots hold.
            Skills = skills.Concat(ultimates).Concat(UnlockableItems["Consumable"]
                .Select(item => Skill((string)item[0], ScriptableObject.CreateInstance<SkillConsumableConfig>()))).ToArray();
            // The tower buttons that the HUD's factory singleton makes.
            PrefabData(Resources.Load<UIButtonFactory>("Singletones/" + nameof(UIButtonFactory)).gameObject, new HashSet<GameObject>());
        }

        /// <summary>The loading overlay of the "init" scene, which outlives the scenes it covers while they load.</summary>
        public static GameObject LoadingCanvas()
        {
            var go = new GameObject("LoadingCanvas", typeof(RectTransform), typeof(Canvas), typeof(UILoadingBase));
            go.SetActive(false);
            go.GetComponent<Canvas>().enabled = false;
            BootScenes.Set(go.GetComponent<UILoadingBase>(), "canvas", go.GetComponent<Canvas>());
            return go;
        }

        /// <summary>The loading screen that the overlay shows for every scene: a title, a description and a tip.</summary>
        public static LoadingScreenSettings LoadingScreen()
        {
            var tips = Prefab("TipsCtrl", typeof(TipsCtrl));
            tips.GetComponent<TipsCtrl>().tips = new[]
            {
                new TipsCtrl.Tip { text = "loading_tip_joystick", conditions = new[] { new TipsCtrl.Tip.TipConditions { minPlayerLevel = 0, maxPlayerLevel = 100 } } },
            };
            GameObject screen = Prefab("LoadingScreen", typeof(RectTransform), typeof(LoadingScreenHandler), typeof(TipsShower));
            SceneFiller.Fill(screen);
            screen.GetComponent<TipsShower>().tipsCtrlPrefab = tips;
            return new LoadingScreenSettings { LoadingScreen = screen, TitleLocalizationKey = "loading_screen_title", DescriptionLocalizatonKey = "loading_screen_description" };
        }

        public static void Load()
        {
            // The scene of the match's type: a water defence, a capture-points match, else a death match.
            Core.Matchmaking.MatchType matchType = SharedSingletons.NetworkController.ServerController.CurrentServer.GetMatchType();
            bool waterDefence = matchType == Core.Matchmaking.MatchType.WaterDefence, captured = matchType == Core.Matchmaking.MatchType.Captured;
            GameObject mode = NewObject(matchType + "Mode", null, waterDefence ? typeof(WaterDefenceMode) : captured ? typeof(CapturedPointsMode) : typeof(DeathMatchMode));
            GameObject time = NewObject(nameof(TimeController), mode.transform, typeof(NetworkIdentity), typeof(TimeController));
            time.GetComponent<NetworkIdentity>().ForceSceneId(TimeControllerSceneId);
            BootScenes.Set(mode.GetComponent<InGameMode>(), "timeController", time.GetComponent<TimeController>());
            // The water of the death match and of the water defence; a capture-points match has none.
            GameObject water = captured ? null : NewObject("WaterController", mode.transform, typeof(NetworkIdentity), waterDefence ? typeof(WaterTicksController) : typeof(CollectedWaterController));
            water?.GetComponent<NetworkIdentity>().ForceSceneId(WaterSceneId);
            if (waterDefence)
            {
                mode.GetComponent<WaterDefenceMode>().WaterTicksController = water.GetComponent<WaterTicksController>();
            }
            else if (!captured)
            {
                mode.GetComponent<DeathMatchMode>().WaterController = water.GetComponent<CollectedWaterController>();
            }

            GameObject messages = NewObject(nameof(InGameMessagesController), null, typeof(NetworkIdentity), typeof(InGameMessagesController));
            messages.GetComponent<NetworkIdentity>().ForceSceneId(MessagesSceneId);
            GameObject camera = NewObject("Main Camera", null, typeof(Camera));
            camera.tag = "MainCamera";
            GameObject eventSystem = NewObject("EventSystem", null, typeof(EventSystem));

            GameObject ui = NewObject(nameof(UIController), null, typeof(UIController));
            GameObject battleUi = Prefab(nameof(UIBattleManager), typeof(RectTransform), typeof(Canvas), typeof(UIBattleManager), typeof(UGUIEquipHandler), typeof(UiManager));
            NewObject("battleChat", battleUi.transform, typeof(RectTransform), typeof(UIBattleChat));
            Pings(NewObject("miniMap", battleUi.transform, typeof(RectTransform), typeof(UIMiniMapController)));
            NewObject("dynamicParts", battleUi.transform, typeof(RectTransform), typeof(UIDynamicPartController));
            ModeObjects(mode.GetComponent<InGameMode>(), battleUi, matchType);
            if (!captured)
            {
                NewObject("waterProgress", battleUi.transform, typeof(RectTransform), waterDefence ? typeof(UIWaterProgress) : typeof(UIWaterDMProgress));
            }

            // The player's money, which buys towers and reinforcements.
            NewObject("money", battleUi.transform, typeof(RectTransform), typeof(MoneyLabel));
            Respawn(battleUi);
            SceneFiller.Fill(battleUi);
            Hud(battleUi);
            // The status bars' templates, which the bars' pools copy, are inactive in the scene.
            Inactive(battleUi.GetComponent<UIBattleManager>().StatusBarManager,
                "playerStatusBar", "capturablePointStatusBar", "capturableBridgeStatusBar", "capturableWaterBottleStatusBar");
            // The panels that the battle UI copies when it first shows them are inactive templates in its prefab.
            Inactive(battleUi.GetComponent<UIBattleManager>().Panels, "finishResultsMainPanel", "waitingPanel", "fastFinishPanel", "linkNotificationWindow", "reportPlayerWindow");
            Options(battleUi);
            Assistants(battleUi);
            PrefabData(battleUi, new HashSet<GameObject>());
            BootScenes.Set(ui.GetComponent<UIController>(), "uiBattleManager", battleUi.GetComponent<UIBattleManager>());

            GameObject[] roots = { mode, messages, camera, eventSystem, ui };
            SceneFiller.Fill(roots);
            foreach (GameObject root in roots)
            {
                BootScenes.Activate(root);
            }
        }

        /// <summary>
        /// The HUD's prefab data: the slots of the abilities (a hero's three and a common one), of the ultimate and of
        /// the loadout's two consumables, the joysticks' slots (movement and attack), the kill feed's line template
        /// inactive.
        /// </summary>
        private static void Hud(GameObject battleUi)
        {
            var equip = battleUi.GetComponent<UGUIEquipHandler>();
            BootScenes.Set(equip.UIAbilityController, "abilitiesHolder", Holders(equip.UIAbilityController, "ability", 4));
            BootScenes.Set(equip.UIAbilityController, "consumableItemHolders", Holders(equip.UIAbilityController, "consumable", 2));
            ((Component)BootScenes.FindField(typeof(UIAbilityController), "ultimateAbility").GetValue(equip.UIAbilityController)).gameObject.AddComponent<SlotButtonElement>();
            var manager = battleUi.GetComponent<UIBattleManager>();
            foreach ((string joystick, JoysticksType type) in new[] { ("movementJoystick", JoysticksType.MovementJoystick), ("attackJoystick", JoysticksType.AttackJoystick) })
            {
                var slot = ((Component)BootScenes.FindField(typeof(UIBattleManager), joystick).GetValue(manager)).gameObject.AddComponent<SlotJoystickElement>();
                BootScenes.Set(slot, "joystickType", type);
            }

            Inactive(battleUi.GetComponentInChildren<UIBattleChat>(true), "killMessageTemplate", "notificationTemplate");
        }

        private static RectTransform[] Holders(Component parent, string name, int count)
        {
            return Enumerable.Range(1, count).Select(i => (RectTransform)NewObject(name + i, parent.transform, typeof(RectTransform), typeof(SlotButtonElement)).transform).ToArray();
        }

        /// <summary>
        /// The HUD's respawn: the player's respawn timer, the players' states (who is dead, for how long), and the hero
        /// switch, shown while the player's unit respawns: a button for each hero the player brought (its picture, its
        /// respawn timer, select and revive), the other heroes greyed, and the revive by money.
        /// </summary>
        private static void Respawn(GameObject battleUi)
        {
            NewObject("respawnTime", battleUi.transform, typeof(RectTransform), typeof(RespawnTimeVisualControl));
            NewObject("playerStates", battleUi.transform, typeof(RectTransform), typeof(UIPlayerStateInformations));
            var control = NewObject("switchCharacter", battleUi.transform, typeof(RectTransform), typeof(SwitchCharacterVisualControl)).GetComponent<SwitchCharacterVisualControl>();
            GameObject hero = Prefab("heroButton", typeof(RectTransform), typeof(SelectedCharacterElementButton));
            SceneFiller.Fill(hero);
            BootScenes.Set(control, "buttonsPrefab", hero);
            GameObject other = Prefab("otherHero", typeof(RectTransform), typeof(UnselectedCharacterElement));
            SceneFiller.Fill(other);
            BootScenes.Set(control, "unselectedButtonsPrefab", other);
            BootScenes.Set(control, "SelectedCharactersInfo", Configs.Where(c => c.GameObjectType == GameObjectType.Unit)
                .Select(c => new SelectedCharacterInfo { CharacterId = c.PlayFabId, CharacterSprite = new Sprite { name = c.PlayFabId } }).ToArray());
            SceneFiller.Fill(control.gameObject);
            var revive = (ReviweByMoneyBlock)BootScenes.FindField(typeof(SwitchCharacterVisualControl), "reviewByMoneyBlock").GetValue(control);
            var reviveButton = (UnityEngine.UI.Button)BootScenes.FindField(typeof(ReviweByMoneyBlock), "reviweByMoneyButton").GetValue(revive);
            reviveButton.targetGraphic = reviveButton.gameObject.AddComponent<UnityEngine.UI.Image>();
            SceneListener.Wire(reviveButton.gameObject, revive, nameof(ReviweByMoneyBlock.BuyCharacter));
        }

        /// <summary>
        /// The minimap's pings: its ping button opens the pings of the two teams' bases, each a button that sends it.
        /// </summary>
        private static void Pings(GameObject miniMap)
        {
            GameObject pings = NewObject("pings", miniMap.transform, typeof(RectTransform), typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Button), typeof(MinimapPingController));
            SceneListener.Wire(pings, pings.GetComponent<MinimapPingController>(), nameof(MinimapPingController.ChangeState));
            var elements = new List<UIPingElement>();
            foreach (Core.Team team in new[] { Core.Team.Team0, Core.Team.Team1 })
            {
                var element = NewObject(team + "Base", pings.transform, typeof(RectTransform), typeof(UnityEngine.UI.Button), typeof(UIPingBaseElement)).GetComponent<UIPingBaseElement>();
                BootScenes.Set(element, "currentTeam", team);
                SceneListener.Wire(element.gameObject, element, nameof(UIPingElement.OnElementClick));
                elements.Add(element);
            }

            BootScenes.Set(pings.GetComponent<MinimapPingController>(), "pingElements", elements);
        }

        /// <summary>
        /// The battle UI's options: the HUD's settings button, and in the settings panel the exit confirmation, the
        /// effects volume and the players' stats table, wired as the prefab wires them.
        /// </summary>
        private static void Options(GameObject battleUi)
        {
            UIPanelsController panels = battleUi.GetComponent<UIBattleManager>().Panels;
            UIBattleSettingsPanel settings = panels.SettingsPanel;
            var content = (GameObject)BootScenes.FindField(typeof(UIBattleSettingsPanel), "content").GetValue(settings);
            var volume = NewObject("volume", content.transform, typeof(RectTransform), typeof(UIVolumeCtrl)).GetComponent<UIVolumeCtrl>();
            volume.paramName = UIVolumeCtrl.FX_VOLUME_NAME;
            volume.mixer = new UnityEngine.Audio.AudioMixer();
            NewObject("statsTable", content.transform, typeof(RectTransform), typeof(UIStatsTable));
            GameObject settingsButton = NewObject("settingsButton", battleUi.transform, typeof(RectTransform), typeof(UnityEngine.UI.Button));
            SceneFiller.Fill(battleUi);

            SceneListener.Wire(settingsButton, settings, nameof(UIBattleSettingsPanel.Show));
            var exit = (UIGameExitPanel)BootScenes.FindField(typeof(UIBattleSettingsPanel), "gameExitPanel").GetValue(settings);
            SceneListener.Wire(NewObject("confirmButton", exit.transform, typeof(RectTransform), typeof(UnityEngine.UI.Button)), exit, nameof(UIGameExitPanel.ConfirmQuit));
            // The tutorial match's way out: it stays only while a tutorial part runs.
            var fastFinish = NewObject(nameof(UITutorialFastFinishPanel), battleUi.transform, typeof(RectTransform), typeof(UITutorialFastFinishPanel)).GetComponent<UITutorialFastFinishPanel>();
            SceneListener.Wire(NewObject("skipButton", fastFinish.transform, typeof(RectTransform), typeof(UnityEngine.UI.Button)), fastFinish, nameof(UITutorialFastFinishPanel.OnTutorialPassed));
            var slider = (Component)BootScenes.FindField(typeof(UIVolumeCtrl), "slider").GetValue(volume);
            SceneListener.Wire(slider.gameObject, volume, nameof(UIVolumeCtrl.OnValueChanged));

            Results((FinishResultsMainPanel)BootScenes.FindField(typeof(UIPanelsController), "finishResultsMainPanel").GetValue(panels));
        }

        /// <summary>
        /// The results' prefab data: the death match's result panel (victory, defeat or draw, and the match's time),
        /// the players' stats rows, and the button back to the lobby.
        /// </summary>
        private static void Results(FinishResultsMainPanel results)
        {
            SceneListener.Wire(NewObject("toLobbyButton", results.transform, typeof(RectTransform), typeof(UnityEngine.UI.Button)), results, nameof(FinishResultsMainPanel.ExitToLobby));
            GameObject panel = Prefab("DeathMatchResults", typeof(RectTransform), typeof(Animator), typeof(GameResultsBase));
            var result = NewObject("result", panel.transform, typeof(RectTransform), typeof(GameResultsResultHandler)).GetComponent<GameResultsResultHandler>();
            foreach (string shown in new[] { "victory", "wasted", "draw" })
            {
                GameObject sprite = Prefab(shown, typeof(RectTransform), typeof(UnityEngine.UI.Text));
                sprite.GetComponent<UnityEngine.UI.Text>().text = shown;
                BootScenes.Set(result, shown + "Prefab", sprite);
            }

            NewObject("time", panel.transform, typeof(RectTransform), typeof(UnityEngine.UI.Text), typeof(GameResultsTimeHandler));
            SceneFiller.Fill(panel);
            PointsMap(panel.GetComponentInChildren<GameResultsMapHandler>(true));
            var gameResults = (GameResultsPanel)BootScenes.FindField(typeof(FinishResultsMainPanel), "gameResultsPanel").GetValue(results);
            BootScenes.Set(gameResults, "prefabsParent", NewObject("prefabsParent", gameResults.transform, typeof(RectTransform)).transform);
            BootScenes.Set(gameResults, "prefabs", new[] { Core.Matchmaking.MatchType.DeathMatch, Core.Matchmaking.MatchType.Captured }
                .Select(type => new GameResultsPanel.PrefabForGameMode { matchType = type, panelPrefab = panel }).ToArray());

            RoadMap((PlayerProgressPanel)BootScenes.FindField(typeof(FinishResultsMainPanel), "playerProgressPanel").GetValue(results), results.transform);
            var stats = (GameStatsPanel)BootScenes.FindField(typeof(FinishResultsMainPanel), "gameStatsPanel").GetValue(results);
            foreach (string row in new[] { "playerStatsPrefab_Blue", "playerStatsPrefab_Orange" })
            {
                GameObject statsRow = Prefab(row, typeof(RectTransform), typeof(Animator), typeof(UIPlayerStatsHandler));
                SceneFiller.Fill(statsRow);
                BootScenes.Set(stats, row, statsRow);
            }
        }

        /// <summary>
        /// The progress panel's road map of levels, on the results' board beside its tabs (so that it has woken when the
        /// progress tab fills it), in its scroll's content: a line part of five level points, each with eight slots round
        /// it for the icons of the items that its level unlocks, whose experience fill is a clip of a second; the level
        /// items' prefab (the level's text and its items, each an icon of the title's unlockable items) and the data
        /// source of each level's items.
        /// </summary>
        private static void RoadMap(PlayerProgressPanel progress, Transform board)
        {
            progress.ProgressLine.transform.SetParent(board, false);
            var scroll = (UnityEngine.UI.ScrollRect)BootScenes.FindField(typeof(FinishBoardRoadMapController), "scrollRect").GetValue(progress.ProgressLine);
            scroll.viewport = (RectTransform)scroll.transform;
            scroll.content = (RectTransform)NewObject("content", scroll.transform, typeof(RectTransform)).transform;
            var part = NewObject("linePart", scroll.content, typeof(RectTransform), typeof(Animator), typeof(RoadMapLinePartHandler)).GetComponent<RoadMapLinePartHandler>();
            part.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { name = "ExperienceProgressAnimation", length = 1 } } };
            BootScenes.Set(part, "levelPoints", Enumerable.Range(1, 5).Select(i => new LevelPointInfo
            {
                levelPoint = NewObject("point" + i, part.transform, typeof(RectTransform)),
                tilePartAnimationProgress = i / 5f,
                itemSlots = Enumerable.Range(0, 8).Select(slot => new LevelUnlockItemSlot { itemPosition = new LevelItemPosition(slot * 45, 60) }).ToList(),
            }).ToList());

            GameObject item = Prefab("unlockableItem", typeof(RectTransform), typeof(Animator), typeof(RoadMapUnlockableItem));
            SceneFiller.Fill(item);
            BootScenes.Set(item.GetComponent<RoadMapUnlockableItem>(), "iconPrefabs", UnlockableItems.Properties()
                .SelectMany(type => type.Value.Select(entry => Prefab((string)entry[0], typeof(RectTransform), typeof(UnityEngine.UI.Image)))).ToArray());
            GameObject levelItems = Prefab("levelItems", typeof(RectTransform), typeof(RoadMapLevelItemsHandler));
            BootScenes.Set(levelItems.GetComponent<RoadMapLevelItemsHandler>(), "unlockableItemPrefab", item);
            SceneFiller.Fill(levelItems);
            BootScenes.Set(part, "levelItemsPrefab", levelItems);
            SceneFiller.Fill(part.gameObject);
            BootScenes.Set(progress.ProgressLine, "lineParts", new List<RoadMapLinePartHandler> { part });
        }

        /// <summary>
        /// What the prefabs of the battle UI and of the templates it copies give their parts: a rank badge five places
        /// for the rank's stars, a star, no tier marks, a hero icon and the colours of the rank's text; a players' stats
        /// row its animator; a reinforcement button its rect; a tower button its hint's cloud, hidden, with its animator; a health bar 100 wide, of tiles of 10 health each; a HUD button an icon for each ability, gun, tower and reinforcement; the parts that a
        /// component's serializable groups name (a bar's unit root and sprites), children of it, the group's components
        /// under its first object (a unit's sprites under its root).
        /// </summary>
        private static void PrefabData(GameObject root, HashSet<GameObject> seen)
        {
            if (!seen.Add(root))
            {
                return;
            }

            foreach (Component component in root.GetComponentsInChildren<Component>(true))
            {
                if (component is UIPlayerStatsHandler && component.GetComponent<Animator>() == null)
                {
                    component.gameObject.AddComponent<Animator>();
                }

                if (component is Assets.Scripts.UI.Reinforcements.UIReinforcementButton && !(component.transform is RectTransform))
                {
                    component.gameObject.AddComponent<RectTransform>();
                }

                if (component is Assets.Scripts.UI.Towers.UITowerButton && BootScenes.FindField(component.GetType(), "cloudObject").GetValue(component) is GameObject cloud && cloud.GetComponent<Animator>() == null)
                {
                    cloud.AddComponent<Animator>();
                    cloud.SetActive(false);
                }

                if (component is UIHealthBar bar)
                {
                    var sprite = new TiledSpriteSettings();
                    BootScenes.Set(sprite, "sprite", new Sprite { name = "health" });
                    BootScenes.Set(sprite, "width", 10f);
                    BootScenes.Set(sprite, "value", 10f);
                    BootScenes.Set(bar, "sprites", new[] { sprite });
                    BootScenes.Set(bar, "progressWidth", 100f);
                }

                if (component is UIUnlockableButton button)
                {
                    BootScenes.Set(button, "iconPrefabs", Skills.Select(skill => skill.playFabId).Concat(Guns.Select(gun => gun.PlayFabId)).Concat(Bought.Select(config => config.PlayFabId))
                        .Select(id => Prefab(id, typeof(RectTransform), typeof(UnityEngine.UI.Image)).GetComponent<UnityEngine.UI.Image>()).ToArray());
                }

                if (component is UIRankHandler badge && badge.starPositions.Length == 0)
                {
                    var places = Enumerable.Range(1, 5).Select(i => NewObject("star" + i, badge.transform, typeof(RectTransform)).transform).ToArray();
                    badge.starPositions = new[] { new UIRankHandler.StarPositions { positions = places } };
                    badge.rankTierProgressPositions = new[] { new UIRankHandler.StarPositions { positions = new Transform[0] } };
                    badge.starPrefab = Prefab("star", typeof(RectTransform), typeof(Animator), typeof(UIRankStarHandler));
                    badge.charactersIcons = new[] { NewObject("heroIcon", badge.transform, typeof(RectTransform), typeof(UnityEngine.UI.Image)).GetComponent<UnityEngine.UI.Image>() };
                    BootScenes.Set(badge, "colorsForRankText", new[] { Color.white, Color.gray });
                }

                for (Type type = component.GetType(); type != null && type.Assembly == typeof(UIRankHandler).Assembly; type = type.BaseType)
                {
                    foreach (var field in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                    {
                        object group = field.GetValue(component);
                        if (group != null && !(group is UnityEngine.Object) && group.GetType().Assembly == type.Assembly && group.GetType().IsClass && group.GetType().IsDefined(typeof(SerializableAttribute), false))
                        {
                            Transform parent = component.transform;
                            foreach (var part in group.GetType().GetFields().Where(f => f.GetValue(group) == null).OrderBy(f => f.FieldType != typeof(GameObject)))
                            {
                                if (part.FieldType == typeof(GameObject))
                                {
                                    var partRoot = NewObject(part.Name, component.transform, typeof(RectTransform));
                                    part.SetValue(group, partRoot);
                                    parent = parent == component.transform ? partRoot.transform : parent;
                                }
                                else if (typeof(Component).IsAssignableFrom(part.FieldType) && !part.FieldType.IsAbstract)
                                {
                                    part.SetValue(group, NewObject(part.Name, parent, typeof(RectTransform), part.FieldType).GetComponent(part.FieldType));
                                }
                            }
                        }

                        GameObject template = (field.GetValue(component) as GameObject) ?? (field.GetValue(component) as Component)?.gameObject;
                        if (template != null && template.transform.root != root.transform)
                        {
                            PrefabData(template.transform.root.gameObject, seen);
                        }
                    }
                }
            }
        }

        /// <summary>A prefab asset: a template holding the given components, never awake, only copied.</summary>
        private static GameObject Prefab(string name, params Type[] components)
        {
            var prefab = EngineLoop.MarkAsPrefab(new GameObject(name));
            foreach (Type component in components)
            {
                prefab.AddComponent(component);
            }

            return prefab;
        }

        private static void Inactive(Component owner, params string[] templates)
        {
            foreach (string template in templates)
            {
                ((Component)BootScenes.FindField(owner.GetType(), template).GetValue(owner)).gameObject.SetActive(false);
            }
        }

        private static GameObject NetworkPrefab(string name, GameObjectType type)
        {
            GameObject prefab = Prefab(name, typeof(NetworkIdentity), typeof(NetworkObject));
            prefab.GetComponent<NetworkObject>().GameObjectType = type;
            return prefab;
        }

        private static GameObjectConfig Config(string name, GameObjectType type, ObjectGroup group, AspectConfig[] clientAspects, params AspectConfig[] aspects)
        {
            var config = ScriptableObject.CreateInstance<GameObjectConfig>();
            config.name = name;
            config.GameObjectType = type;
            var groups = ScriptableObject.CreateInstance<ObjectGroupsConfig>();
            groups.Groups = new[] { group };
            config.SetGroupConfig = groups;
            BootScenes.Set(config, "AspectsConfigs", aspects.Select(a => new AspectsConfigContainer { IsStarted = true, AspectConfig = a }).ToArray());
            BootScenes.Set(config, "ClientAspectsConfigs", clientAspects.Select(a => new AspectsConfigContainer { IsStarted = true, AspectConfig = a }).ToArray());
            BootScenes.Set(config, "ServerAspectsConfigs", new AspectsConfigContainer[0]);
            return config;
        }

        private static SkillConfig Skill(string id, SkillConfig skill = null)
        {
            skill = skill ?? ScriptableObject.CreateInstance<SkillConfig>();
            skill.name = id;
            skill.playFabId = id;
            skill.CoolDownTime = 10;
            return skill;
        }

        private static TConfig Aspect<TConfig>() where TConfig : AspectConfig
        {
            var config = ScriptableObject.CreateInstance<TConfig>();
            config.name = typeof(TConfig).Name;
            return config;
        }

        internal static GameObject NewObject(string name, Transform parent, params Type[] components)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
                go.SetActive(true);
            }

            foreach (Type component in components)
            {
                go.AddComponent(component);
            }

            return go;
        }
    }
}
