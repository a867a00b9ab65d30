/*
 * Drives the lobby's match buttons: which of the match, start, ready, not-ready, invite and leave
 * buttons are visible, and whether the MatchButtons interactive group is enabled. The decision
 * depends on group membership, master role, readiness, tutorial and in-game state. Awake registers
 * the static Instance and subscribes to group, character, matchmaking and tutorial events, many of
 * which end in UpdateMatchButtonsWithCharacter; OnDestroy undoes every subscription. Pressing
 * match or ready runs equipment checks whose warning windows either continue the action or open
 * the equipment screen, then saves equipment and starts matchmaking or sends ready status. The
 * same component shows the chip-unlock hint and the ban countdown under the buttons.
 */
using System;
using JetBrains.Annotations;
using SolleTia.CharacterUpgrades;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;
using ClientMigration.PunishSystem;
using Core;
using static Core.Client;
using Core.LoadTestBots;
using Core.Metrica;
using MatchGameGroup;


namespace UI.UGUI
{
    public class MatchButtonController : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy only while it still refers to this component, so a
        /// newer instance keeps its registration.
        /// </summary>
        public static MatchButtonController Instance;

        private const float BUTTONS_INITIAL_DELAY = 0.222f;

        public static float MatchFindingStartTime;

        [SerializeField]
        private InteractiveButtonHandler matchButton;
        [SerializeField]
        private InteractiveButtonHandler botButton;
        [SerializeField]
        private InteractiveButtonHandler startButton;
        [SerializeField]
        private InteractiveButtonHandler readyButton;
        [SerializeField]
        private InteractiveButtonHandler notReadyButton;
        [SerializeField]
        private InteractiveButtonHandler inviteButton;
        [SerializeField]
        private InteractiveButtonHandler leaveButton;
        [SerializeField]
        private Text collectChipsNotification;
        [SerializeField]
        private Text collectChipsToUnlockText;
        [SerializeField]
        private Text collectChipsToUnlockCountText;
        [SerializeField]
        private GameObject chipImageholder;
        [SerializeField]
        private CurrentBanText banText;
        [SerializeField]
        private GameObject loadingObject;
        [SerializeField]
        private MapSelectorPanel mapSelectorPanel;
        /// <summary>
        /// When true, MatchLogic opens the map selector instead of calling StartMatchmaking
        /// directly.
        /// </summary>
        [SerializeField]
        private bool showMapSelectorPanel = false;
        [SerializeField]
        private GameObject descriptionsBlock;

        /// <summary>
        /// Set when ready or not-ready is pressed and cleared when the local player's status event
        /// arrives; while set, a non-master member's match buttons are not forced on.
        /// </summary>
        private bool waitingOfChangeMemberStatus = false;

        /// <summary>
        /// Static, so it outlives a single instance; while true, UpdateMatchButtonsWithCharacter
        /// leaves the MatchButtons group state untouched. Cleared when this client becomes group
        /// master or the component is destroyed.
        /// </summary>
        private static bool leaveInProgress;

        /// <summary>
        /// These three cache the last ShowCollectChipsNotification arguments so
        /// OnHeroRotationGetted can redraw the hint without fresh input.
        /// </summary>
        CharacterState lastCharacterState = CharacterState.Unlocked;
        /// <summary>
        /// Null for a master or a solo player; for a group member it is loaded lazily from the
        /// group controller, or set directly from status events.
        /// </summary>
        MatchGroupPlayer.MembersStatus? localPlayerMemberStatus;

        bool lastActiveState = false;
        string lastCharacterName = null;

        /// <summary>
        /// Null-safe static entry point; does nothing when no instance exists.
        /// </summary>
        public static void EnableButtonsPlease(bool state)
        {
            Instance?.EnableButtons(state);
        }

        public static bool GetMatchButtonsState()
        {
            return InteractiveButtonHandler.GetGroupState(InteractiveButtonHandler.InteractiveButtonGroup.MatchButtons);
        }

        public static void SetMatchButtonsState(bool enabled)
        {
            InteractiveButtonHandler.SetGroupState(
                InteractiveButtonHandler.InteractiveButtonGroup.MatchButtons, enabled);
        }

        public static void EnableMatchGroup()
        {
            SetMatchButtonsState(true);
        }

        /// <summary>
        /// Disables the group first and then raises the flag, so later button refreshes do not
        /// re-enable it before OnGroupStateChanged sees this client as master.
        /// </summary>
        public static void DisableMatchGroupFromLeave()
        {
            SetMatchButtonsState(false);
            leaveInProgress = true;
        }

        /// <summary>
        /// Buttons are disabled while an invitation is in progress and enabled once it finishes.
        /// </summary>
        public static void SetInvitationProgressStatus(bool value)
        {
            SetMatchButtonsState(!value);
        }

        /// <summary>
        /// Overrides the cached status so the ready button shows without waiting for a status
        /// event; it dereferences Instance directly, so an instance must exist.
        /// </summary>
        public static void ForceSetNotReadyStatus()
        {
            Instance.localPlayerMemberStatus = MatchGroupPlayer.MembersStatus.notReady;
            Instance.UpdateMatchButtons();
        }

        /// <summary>
        /// Reads the selected character and its unlock state and routes them through
        /// OnCharacterChanged, which refreshes hint, ban text and buttons together.
        /// </summary>
        public void RefreshMatchButtonsStateWithCharacter()
        {
            var characterId = EquipmentManager.SelectedCharacterId;
            var charState = CharactersPanel.GetCharacterUnlockState(characterId);
            OnCharacterChanged(characterId, charState);
        }

        public void UpdateMatchButtons()
        {
            UpdateMatchButtonsWithCharacter();
        }

        /// <summary>
        /// The block is shown when at least one of the three texts is active, so call it after any
        /// of them changes.
        /// </summary>
        public void UpdateDescriptionsVisibility()
        {
            descriptionsBlock.SetActiveSafe(
                collectChipsNotification.gameObject.activeSelf ||
                banText.gameObject.activeSelf ||
                collectChipsToUnlockText.gameObject.activeSelf);
        }

        /// <summary>
        /// Starts from the Default group state, forces it false in game or in tutorial, hides every
        /// button, then re-shows buttons for the master/solo case or the member case. Finally it
        /// writes the result to the MatchButtons group unless a leave is in progress.
        /// </summary>
        public void UpdateMatchButtonsWithCharacter(string characterId = null)
        {
            var state = InteractiveButtonHandler.GetGroupState(InteractiveButtonHandler.InteractiveButtonGroup.Default);

            if (GameState.AnyIngameState() || TutorialManager.TutorialIsActive )
            {
                state = false;
            }

            DisableAllButtons();

            // Masters and solo players do not use ready/not-ready, so the cached member status is
            // dropped.
            if (Client.MatchGroupController.IsMasterOfGroup || !Client.MatchGroupController.IsInGroup)
            {
                localPlayerMemberStatus = null;

                // For a master, the buttons stay enabled only when everyone is in the group, the
                // others are reported ready, and no expected player is still pending; any one
                // failing makes state false.
                state = state && Client.MatchGroupController.IsAllInMatchGroup && Client.MatchGroupController.IsOthersReadyToMatch() &&
                        !Client.MatchGroupController.Group.HasAnyExpectedPlayer();

                // Solo play (no group or at most one player) or a group whose members share the
                // local player's team shows the match button; a mixed-team group shows the start
                // button instead.
                if (Client.MatchGroupController.Group == null || Client.MatchGroupController.Group.Players.Count <= 1)
                {
                    ShowMatchBtn();
                }
                else if (Client.MatchGroupController.AllMembersFromOneTeam(
                    Client.MatchGroupController.GetPlayer(PlayFabCtrl.PlayFabId).TeamId))
                {
                    ShowMatchBtn();
                }
                else
                {
                    startButton.gameObject.SetActive(true);
                }

                inviteButton.gameObject.SetActive(true);
            }
            else
            {
                // Member branch: the status is fetched only once and afterwards comes from status
                // events or ForceSetNotReadyStatus.
                if (localPlayerMemberStatus == null)
                {
                    localPlayerMemberStatus = Client.MatchGroupController.GetLocalPlayerMemberStatus();
                }

                // For a member, state becomes true whenever these hold, even if it was false above
                // because of the Default group, game state or tutorial.
                if (Client.MatchGroupController.Group != null &&
                    !string.IsNullOrEmpty(Client.MatchGroupController.Group.Name) &&
                    Client.MatchGroupController.IsAllInMatchGroup &&
                    !waitingOfChangeMemberStatus &&
                    !leaveInProgress)
                {
                    state = true;
                }

                ChangeReadyButtonsState();

                inviteButton.gameObject.SetActive(false);
                leaveButton.gameObject.SetActive(true);
            }

            // Skipped during a leave so the disable from DisableMatchGroupFromLeave persists.
            if (!leaveInProgress)
            {
                InteractiveButtonHandler.SetGroupState(InteractiveButtonHandler.InteractiveButtonGroup.MatchButtons,
                    state);
            }

            // Whenever the final state is false, the group controller is asked to wait for group
            // members, passing a value of 10.
            if (!state)
            {
                Client.MatchGroupController.StartWaitForGroupMembers(10f);
            }
        }

        [UsedImplicitly]
        private void Awake()
        {
            // Assigned before subscribing and before the first update, so the static helpers work
            // from then on.
            Instance = this;

            PhotonChatCtrl.onFriendsChange += UpdateMatchButtons;
            Core.SharedSingletons.NetworkController.ConnectionController.OnDisconnected += EnableMatchGroup;
            CharactersPanel.OnCharacterChanged += OnCharacterChanged;
            MatchGroup.OnPlayersListChanged += OnPlayersInRoomChanged;
            MatchGroup.OnExpectedPlayersListChanged += OnExpectedPlayersChanged;
            MatchGroupPlayer.OnMemberStatusChanged += OnRoomPlayerMemberStatusChanged;
            Client.MatchGroupController.OnGroupStateChanged += OnGroupStateChanged;

            MatchGamePanel.OnMatchGamePanelLoaded += OnMatchGamePanelLoaded;
            MatchingUIController.OnAbortButtonPressed += OnAbortMatch;

            PlayFabHeroRotationCtrl.Instance.OnHeroRotationGetted += OnHeroRotationGetted;

            TutorialManager.OnTutorialPartFinished += UpdateMatchButtons;

            Core.SharedSingletons.NetworkController.MatchmakingController.OnChangeActive += OnChangeActiveMatchmaking;

            // Buttons are initialized before the first UpdateMatchButtons toggles their
            // GameObjects.
            InitializeAllButtons();
            UpdateMatchButtons();
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            PhotonChatCtrl.onFriendsChange -= UpdateMatchButtons;
            Core.SharedSingletons.NetworkController.ConnectionController.OnDisconnected -= EnableMatchGroup;
            CharactersPanel.OnCharacterChanged -= OnCharacterChanged;
            MatchGroup.OnPlayersListChanged -= OnPlayersInRoomChanged;
            MatchGroup.OnExpectedPlayersListChanged -= OnExpectedPlayersChanged;
            MatchGroupPlayer.OnMemberStatusChanged -= OnRoomPlayerMemberStatusChanged;
            Client.MatchGroupController.OnGroupStateChanged -= OnGroupStateChanged;

            MatchGamePanel.OnMatchGamePanelLoaded -= OnMatchGamePanelLoaded;
            MatchingUIController.OnAbortButtonPressed -= OnAbortMatch;

            // The hero-rotation controller may already be gone during teardown, hence the null
            // check before unsubscribing.
            if (PlayFabHeroRotationCtrl.Instance != null)
            {
                PlayFabHeroRotationCtrl.Instance.OnHeroRotationGetted -= OnHeroRotationGetted;
            }

            TutorialManager.OnTutorialPartFinished -= UpdateMatchButtons;

            Core.SharedSingletons.NetworkController.MatchmakingController.OnChangeActive -= OnChangeActiveMatchmaking;

            // leaveInProgress is static, so it is reset here; left set, a later instance would
            // never write the MatchButtons group state.
            leaveInProgress = false;
            InteractiveButtonHandler.Clear();

            if (Instance == this)
            {
                Instance = null;
            }
        }

        /// <summary>
        /// Reuses the arguments cached by the last ShowCollectChipsNotification call.
        /// </summary>
        private void OnHeroRotationGetted()
        {
            ShowCollectChipsNotification(lastActiveState, lastCharacterState, lastCharacterName);
        }

        private void OnMatchGamePanelLoaded()
        {
            // The panel finishing its load is the point where forced matchmaking for a custom game
            // may start.
            TryStartForceMatchmakingForUser();
        }

        private void OnGroupStateChanged()
        {
            // Becoming master ends any pending leave, so the next update may write the group state
            // again.
            if (Client.MatchGroupController.IsMasterOfGroup)
            {
                leaveInProgress = false;
            }

            UpdateMatchButtons();
        }

        private void OnCharacterChanged(string characterId, CharacterState state)
        {
            // True only for Unlocked; any locked state can show the chip hint and hides the ban
            // text.
            var state1 = state == CharacterState.Unlocked;
            ShowCollectChipsNotification(state1, state, characterId);
            ShowBanInfo(state1);
            UpdateDescriptionsVisibility();
            UpdateMatchButtonsWithCharacter(characterId);
        }

        private void OnRoomPlayerMemberStatusChanged(string playFabId, MatchGroupPlayer.MembersStatus memberStatus)
        { 
            // Only the local player's event updates the cache and ends the wait; any member's
            // change still refreshes, since a master's readiness check depends on the others.
            if (PlayFabCtrl.PlayFabId == playFabId)
            {
                waitingOfChangeMemberStatus = false;
                localPlayerMemberStatus = memberStatus;
            }

            UpdateMatchButtons();
        }

        /// <summary>
        /// Refreshes hint, ban text and description visibility for the selected character, but not
        /// the buttons.
        /// </summary>
        private void OnPlayersInRoomChanged()
        {
            var id = EquipmentManager.SelectedCharacterId;
            var charState = CharactersPanel.GetCharacterUnlockState(id);
            var state = charState == CharacterState.Unlocked;
            ShowCollectChipsNotification(state, charState, id);
            ShowBanInfo(state);
            UpdateDescriptionsVisibility();
        }

        private void OnExpectedPlayersChanged()
        {
            UpdateMatchButtons();
        }

        private void OnChangeActiveMatchmaking(bool newValue)
        {
            // Active matchmaking disables the Default group and inactive matchmaking enables it,
            // then buttons are recomputed.
            EnableButtons(!newValue);
        }

        public void OnMatchGame()
        {
            Metrica.ReportEventButtonClickBattle();

            // The cached status is dropped so the next update fetches it again.
            localPlayerMemberStatus = null;

            // Load-test bots skip every inventory check; a bot that never changed its name gets
            // one first.
            if (LoadTestBotsHandler.IsLoadTestBot)
            {
                if (PlayFabUserNameCtrl.ChangeNameCount == 0)
                {
                    // The first eight characters of a GUID string, e.g. IgnTestBts_3f2a9c1e, give
                    // each bot a distinct display name.
                    var userName = "IgnTestBts_" + Guid.NewGuid().ToString().Substring(0, 8);
                    PlayFabUserNameCtrl.ChangeDisplayName(userName, null);
                }
                
                MatchLogic();
                return;
            }

            // At level 0, equipment is auto-filled before MatchLogic runs; otherwise only the
            // selected character is checked, with warning windows.
            if (PlayFabUserInfoCtrl.currentLevel == 0)
            {
                AutoEquipmentSetter.SaveEquipmentFullPart(MatchLogic, loadingObject);
            }
            else
            {
                CheckInventoryWithAction(MatchLogic);
            }
        }

        /// <summary>
        /// Re-enters itself through the auto-equipment callback until no available or rotation
        /// character lacks equipment and none lacks full equipment; only then does it start
        /// matchmaking or open the map selector.
        /// </summary>
        private void MatchLogic()
        {
            var noneEquipmentCharacterId = EquipmentManager.GetAvaileableCharacterWithoutEquipment();
            if (string.IsNullOrEmpty(noneEquipmentCharacterId))
            {
                noneEquipmentCharacterId = EquipmentManager.GetRotationCharacterWithoutEquipment();
            }

            if (!string.IsNullOrEmpty(noneEquipmentCharacterId))
            {
                AutoEquipmentSetter.SaveEquipmentFullPart(MatchLogic, loadingObject);
                return;
            }

            if (!string.IsNullOrEmpty(
                EquipmentManager.GetCharacterWithoutFullEquipment().CharacterId))
            {
                // After auto-filling partial equipment, MatchLogic runs again and the common-slot
                // view is redrawn for the selected character.
                AutoEquipmentSetter.SaveEquipmentFullPart(
                    () => {
                        MatchLogic();
                        AutoRedrawEquipCommonPart();
                    }, loadingObject);
                return;
            }

            LoadTestBotsHandler.WriteStatus(LoadTestClientStatus.Matching);

            // The disconnect button stays off until the equipment save below completes.
            EnableDisconnectButton(false);
            
            if(showMapSelectorPanel)
                mapSelectorPanel.ShowPanel();
            else
                Client.ClientController.StartMatchmaking();
            // The save runs in both branches; its callback re-enables the disconnect button unless
            // forced matchmaking applies.
            EquipmentManager.Save(result => { SaveEquipmentCallback();});
        }

        /// <summary>
        /// Puts the UI into a searching state without starting matchmaking; StartCombatTutorial
        /// does that afterwards.
        /// </summary>
        public void PrepareForCombatTutorial() {
            EnableDisconnectButton(false);
            MatchingUIController.SetInfoText(Localization.Get("lobby_searching_for_server"), true);
            EnableButtons(false);
        }

        public void StartCombatTutorial() {
            Core.Debug.LogErrorSomeMagic("TUTOR need StartMatchmake(MatchType.DeathMatch)");
            Client.ClientController.StartMatchmaking();
        }

        public void OnAbortMatch()
        {
            // Leaves to the menu first, so the button refresh and tutorial processing see the menu
            // state.
            Client.ClientController.ExitToMenu();

            UpdateMatchButtons();

            TutorialManager.ProcessTutorials();

            StatisticCtrl.AbortMatchMaking();
        }

        public void OnStartBtn()
        {
            OnMatchGame();
        }

        /// <summary>
        /// The flag is raised before the checks, so the buttons stay off while the member waits for
        /// confirmation.
        /// </summary>
        public void OnReadyBtn()
        {
            waitingOfChangeMemberStatus = true;

            // After the checks pass, the match group and disconnect button are disabled, and ready
            // status is sent only once the equipment save calls back.
            CheckInventoryWithAction(
                () =>
                {
                    DisableMatchGroup();
                    EnableDisconnectButton(false);
                    EquipmentManager.Save(result => ReadyEquipmentCallback());
                } );
        }

        public void OnNotReadyBtn()
        {
            // Not-ready is sent immediately, with no equipment checks or save.
            Client.MatchGroupController.ChangeMemberStatus(MatchGroupPlayer.MembersStatus.notReady);
            DisableMatchGroup();
            waitingOfChangeMemberStatus = true;
        }

        private void ReadyEquipmentCallback()
        {
            Client.MatchGroupController.ChangeMemberStatus(MatchGroupPlayer.MembersStatus.ready);
            EnableDisconnectButton(true);
        }

        private void SaveEquipmentCallback()
        {
            EnableDisconnectButton(true);
        }

        /// <summary>
        /// The equipment check runs only if the weapons check passes at once; otherwise the action
        /// runs later, from the warning's confirm or from the auto-equipment setter.
        /// </summary>
        private void CheckInventoryWithAction(Action action)
        {
            if (CheckPlayerCharacterWeapons(action))
            {
                CheckPlayerCharacterEquipment(action);
            }
        }

        /// <summary>
        /// Same two-step pattern as CheckInventoryWithAction, but over every available and rotation
        /// character rather than only the selected one.
        /// </summary>
        private void CheckFullPlayerInventoryWithAction(Action action)
        {
            if (CheckAllPlayerCharactersWeapons(action))
            { 
                CheckPlayerCharactersEquipment(action); 
            }
        }

        /// <summary>
        /// Returns true when the selected character is not in the available list or already has
        /// equipment. Otherwise it shows a warning: confirming runs the action, declining opens
        /// equipment scrolled to weapon hints. It also arms the auto setter and returns false.
        /// </summary>
        private bool CheckPlayerCharacterWeapons(Action action)
        {
            if (PlayFabCharacterCtrl.AvaileableCharacters.Contains(PlayFabEquipmentCtrl.SelectedCharacter))
            {
                if (!EquipmentManager.IsCharacterHasEquipment(PlayFabEquipmentCtrl.SelectedCharacter))
                {
                    NotificationViewManager.ShowEquipmentWarningWindow(
                        Localization.Get("check_player_inventory_weapons_warning"), confirm => 
                        {
                            if (confirm)
                            {
                                action?.Invoke();
                            }
                            else
                            {
                                WindowManager.GetWindow<MatchGamePanel>().ActivateEquipment();
                                MatchGamePanel.This.equipment.GetComponent<SelectEquipment>().ScrollToCommonWithWeaponHints();
                            }
                        });

                    SetEquipmentSetter(action);

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A null mismatch runs the action at once. Otherwise declining the warning opens ability
        /// slots for an Ability mismatch and common slots for any other mismatch.
        /// </summary>
        private void CheckPlayerCharacterEquipment(Action action)
        {
            if (PlayFabCharacterCtrl.AvaileableCharacters.Contains(PlayFabEquipmentCtrl.SelectedCharacter))
            {
                var mistmatchInfo = EquipmentManager.GetCharacterFullEquipmentMistmatch(
                    PlayFabEquipmentCtrl.SelectedCharacter);

                if (mistmatchInfo != null)
                {
                    NotificationViewManager.ShowEquipmentWarningWindow(
                        Localization.Get("check_player_inventory_equipment_warning"), confirm =>
                        {
                            if (confirm)
                            {
                                action?.Invoke();
                            }
                            else
                            {
                                var window = WindowManager.GetWindow<MatchGamePanel>();
                                if (mistmatchInfo == EquipedMistmatchElement.Ability)
                                {
                                    window.OnEquipmentToAbilitySlots();
                                }
                                else
                                {
                                    window.OnEquipmentToCommonSlots();
                                }
                            }
                        });

                    SetEquipmentSetter(action);

                    return;
                }

                action?.Invoke();

                return;
            }

            action?.Invoke();
        }


        /// <summary>
        /// Looks at available characters first and rotation characters second. Declining the
        /// warning force-selects the character found before opening the equipment screen.
        /// </summary>
        private bool CheckAllPlayerCharactersWeapons(Action action)
        {
            string lostEquipmentCharacter = EquipmentManager.GetAvaileableCharacterWithoutEquipment();
            
            if (string.IsNullOrEmpty(lostEquipmentCharacter))
            {
                lostEquipmentCharacter = EquipmentManager.GetRotationCharacterWithoutEquipment();
            }
            
            if (!string.IsNullOrEmpty(lostEquipmentCharacter))
            {
                NotificationViewManager.ShowEquipmentWarningWindow(
                    Localization.Get("check_player_inventory_weapons_warning"), confirm =>
                    {
                        if (confirm)
                        {
                            action?.Invoke();
                        }
                        else
                        {
                            CharactersPanel.ForceSelectCharacter(lostEquipmentCharacter);

                            WindowManager.GetWindow<MatchGamePanel>().ActivateEquipment();
                            MatchGamePanel.This.equipment.GetComponent<SelectEquipment>().ScrollToCommonWithWeaponHints();
                        }
                    });

                SetEquipmentSetter(action);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Finds the scene's AutoEquipmentSetter and registers a callback that redraws the common
        /// part and then runs the action; with no setter it only logs.
        /// </summary>
        private void SetEquipmentSetter(Action action)
        {
            var setter = UnityEngine.Object.FindObjectOfType<AutoEquipmentSetter>();
            if (setter == null)
            {
                Core.Debug.LogError("Equipment setter isn't finded!!!");
                return;
            }

            setter.SetEquipmentSetter(
                () =>
                {
                    AutoRedrawEquipCommonPart();
                    action?.Invoke();
                }, loadingObject);
        }

        private void AutoRedrawEquipCommonPart()
        {
            // Key format is character id plus -equip, e.g. Hero1 gives Hero1-equip; with no such
            // entry nothing is redrawn.
            var itemId = PlayFabEquipmentCtrl.SelectedCharacter + "-equip";

            if (!PlayFabEquipmentCtrl.CharactersEquipments.ContainsKey(itemId))
            {
                return;
            }

            var equipItem = PlayFabEquipmentCtrl.CharactersEquipments[itemId];

            EquipmentSlotsController.instance?.characterEquipmentPanel?.RedrawSlots(equipItem);
        }

        public void EnableDisconnectButton(bool value)
        {
            // Enabling is skipped while forced matchmaking applies; disabling always goes through.
            if (value && NeedForceMatchMaking())
            {
                return;
            }

            MatchingUIController.MatchingInfoPanel?.EnableDisconnectButton(value);
        }

        private void CheckPlayerCharactersEquipment(Action action)
        {
            // An empty CharacterId means every character is fully equipped, so the action runs
            // directly.
            var characterEquipInfo = EquipmentManager.GetCharacterWithoutFullEquipment();

            if (!string.IsNullOrEmpty(characterEquipInfo.CharacterId))
            {
                NotificationViewManager.ShowEquipmentWarningWindow(
                    Localization.Get("check_player_inventory_equipment_warning"),
                    confirm =>
                    {
                        if (confirm)
                        {
                            action?.Invoke();
                        }
                        else
                        {
                            CharactersPanel.ForceSelectCharacter(characterEquipInfo.CharacterId);

                            var window = WindowManager.GetWindow<MatchGamePanel>();
                            if (characterEquipInfo.MistmatchElement == EquipedMistmatchElement.Ability)
                            {
                                window.OnEquipmentToAbilitySlots();
                            }
                            else
                            {
                                window.OnEquipmentToCommonSlots();
                            }
                        }
                    });

                SetEquipmentSetter(action);

                return;
            }

            action?.Invoke();
        }

        private void EnableButtons(bool enable)
        {
            // UpdateMatchButtonsWithCharacter starts from the Default group state, so it must be
            // written first.
            InteractiveButtonHandler.SetGroupState(InteractiveButtonHandler.InteractiveButtonGroup.Default, enable);
            UpdateMatchButtons();
        }

        private void ShowCollectChipsNotification(bool active, CharacterState state, string characterName)
        {
            // Cached before any checks, so OnHeroRotationGetted can repeat the call.
            lastActiveState = active;
            lastCharacterState = state;
            lastCharacterName = characterName;

            // False when there is no group, so the hint shows only for a locked character with a
            // group of at most one player.
            var playerAlone =
                Client.MatchGroupController.Group != null ? Client.MatchGroupController.Group.Players.Count <= 1 : false;

            if (!active && playerAlone)
            {
                if (state == CharacterState.LockedByLevel)
                {
                    // Shows the level from NextCharacterUnlockLevel plus one, e.g. 4 becomes 5.
                    collectChipsNotification.text = string.Format(
                        Localization.Get("characters_menu_choose_hero_at_level"),
                        PlayFabCharacterCtrl.NextCharacterUnlockLevel() + 1);
                    
                    SetCollectChipsTextsValue(true, false);

                    return;
                }

                if (state == CharacterState.LockedByChips)
                {
                    // Chips already collected come from upgrade characteristics and stay 0 when
                    // none exist.
                    var unlockPrice = 0;

                    var upgradeCharacteristics =
                        PlayFabUpgradeCharacteristicsCtrl.Instance.GetCharacterUpgradeCharacteristics(characterName);

                    if (upgradeCharacteristics != null)
                    {
                        unlockPrice = upgradeCharacteristics.GetTotalChipsCount();
                    }

                    var characterPrice = ChipsUpgradeSystem.CharsUnlockInfo.GetCharacterUnlockPrice(characterName);

                    // A price of zero or less shows the buy text instead of a chip count.
                    if (characterPrice <= 0)
                    {
                        collectChipsNotification.text = Localization.Get("characters_menu_buy_to_unlock");

                        SetCollectChipsTextsValue(true, false);

                        return;
                    }

                    // Remaining chips are price minus collected, e.g. 100 minus 30 displays 70.
                    var toUnlock = characterPrice - unlockPrice;

                    SetCollectChipsTextsValue(false, true);

                    collectChipsToUnlockCountText.text = toUnlock.ToString();

                    var chipId = "Chip-" + characterName;

                    // The old chip icon is removed before the one for Chip- plus the character
                    // name is created.
                    chipImageholder.DestroyAllChilds();

                    UIFactory.CreateItem(chipId, chipImageholder);
                }
            }
            else
            {
                SetCollectChipsTextsValue(false, false);
            }
        }
        
        private void SetCollectChipsTextsValue(bool notificationValue, bool unlockValue)
        {
            collectChipsNotification.gameObject.SetActive(notificationValue);
            collectChipsToUnlockText.gameObject.SetActive(unlockValue);
        }
        
        private void ShowBanInfo(bool active)
        {
            // Starts true unless the character is locked and the player is alone in a group, then
            // also requires an active punishment.
            var showPenaltyInfo = !(!active && Client.MatchGroupController.Group != null && Client.MatchGroupController.Group.Players.Count <= 1);
            if (showPenaltyInfo)
                showPenaltyInfo = Client.MatchingPunishManager.IsPunished;

            if (showPenaltyInfo)
            {
                // Seconds left until the penalty date, e.g. a date 90 s ahead gives 90.
                var banTime = (float) Client.MatchingPunishManager.PenaltyDate.Subtract(DateTime.Now).TotalSeconds;
                banText.Activate(banTime, this);
            }
            else
            {
                banText.gameObject.SetActive(false);
            }
        }

        private void InitializeAllButtons()
        {
            matchButton.Initialize();
            startButton.Initialize();
            readyButton.Initialize();
            notReadyButton.Initialize();
            inviteButton.Initialize();
            leaveButton.Initialize();
        }

        private void DisableAllButtons()
        {
            // Hides every button; UpdateMatchButtonsWithCharacter re-shows the right ones
            // afterwards.
            matchButton.gameObject.SetActive(false);
            startButton.gameObject.SetActive(false);
            readyButton.gameObject.SetActive(false);
            notReadyButton.gameObject.SetActive(false);
            inviteButton.gameObject.SetActive(false);
            leaveButton.gameObject.SetActive(false);
        }

        private void ChangeReadyButtonsState()
        {
            // With no cached status both buttons stay hidden from DisableAllButtons.
            if (!localPlayerMemberStatus.HasValue)
            {
                return;
            }

            // Ready shows while not ready and not-ready shows while ready, so at most one is
            // visible.
            readyButton.gameObject.SetActive(localPlayerMemberStatus == MatchGroupPlayer.MembersStatus.notReady);
            notReadyButton.gameObject.SetActive(localPlayerMemberStatus == MatchGroupPlayer.MembersStatus.ready);
        }

        private void ShowMatchBtn()
        {
            matchButton.gameObject.SetActive(true);

            // Always visible; it mirrors this component's enabled flag unless the player is
            // punished and not in a group, where it is disabled.
            if (!Client.MatchingPunishManager.IsPunished || Client.MatchGroupController.IsInGroup)
            {
                matchButton.IsEnabled = this.enabled;
                return;
            }

            matchButton.IsEnabled = false;
        }

        public void DisableMatchGroup()
        {
            SetMatchButtonsState(false);
        }

        private void TryStartForceMatchmakingForUser()
        {
            // Forced only when the match button is currently interactable.
            if (NeedForceMatchMaking() && matchButton.IsEnabled)
            {
                OnMatchGameWithoutEquipmentCheck();
            }
        }

        public bool NeedForceMatchMaking()
        {
            // True outside the tutorial, outside a group, and when the expected match is a custom
            // game.
            return !TutorialManager.IsTutorialInProgress() &&
                   !Client.MatchGroupController.IsInGroup &&
                   Core.SharedSingletons.NetworkController.MatchmakingController.ExpectedMatchData.IsCustomGame;
        }

        /// <summary>
        /// Skips the inventory checks and the map selector and starts matchmaking directly, saving
        /// equipment afterwards.
        /// </summary>
        private void OnMatchGameWithoutEquipmentCheck()
        {
            localPlayerMemberStatus = null;

            EnableButtons(false);
            EnableDisconnectButton(false);
            Client.ClientController.StartMatchmaking();

            EquipmentManager.Save(result => { SaveEquipmentCallback();});
        }
    }
}
