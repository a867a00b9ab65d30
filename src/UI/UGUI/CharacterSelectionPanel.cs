/*
 * Runs the hero-picking screen. OnEnable shows the picker only when the player has an empty
 * character slot and a level above zero; otherwise it hands off to the match panel. Selections
 * arrive through the static CharactersPanel event. OnPickCharacter sends a grant request and shows
 * the progress state. The grant callback refreshes user info, and that callback calls OnEnable
 * again, so the same check decides whether to ask for another hero or move on. _inProgress blocks
 * duplicate requests until UpdatePanel clears it.
 */
using System;
using System.Collections.Generic;
using Core;
using static Core.Client;
using Core.LoadTestBots;
using Core.Metrica;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using Tutorial.DynamicTutorial;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace UI.UGUI
{
    public class CharacterSelectionPanel : MonoBehaviour
    {
        [SerializeField] private GameObject infoPanelPrefab;
        [SerializeField] private Transform infoPanelHolder;
        [SerializeField] private GameObject activePart;
        [SerializeField] private GameObject progression;
        [SerializeField] private Text chooseYourHeroLabel;
        [SerializeField] private RawImage targetRawImage;
        [SerializeField] private LobbyPlayerModelController lobbyPlayerModelController;
        [SerializeField] private CharactersPanel charactersPanel;

        /// <summary>
        /// Set when a grant request goes out and cleared only by UpdatePanel, so repeated pick
        /// presses before the panel resets send a single request.
        /// </summary>
        private bool _inProgress;
        /// <summary>
        /// Cleared on logout so that, after a new login, the first selection event is not dropped
        /// by the equality check in OnSelectedCharacterChanged.
        /// </summary>
        private string selectedCharacterId;
        private float _showingPanelTime;
        /// <summary>
        /// Seconds since this panel last showed the choice; shown at 10.0 and picked at 14.5 gives
        /// 4.5, which is passed with the grant request.
        /// </summary>
        private float ScreenTime => (Time.time - _showingPanelTime);
    #region MonoBehaviour
        [UsedImplicitly]
        private void Awake()
        {
            LoadTestBotsHandler.WriteStatus(LoadTestClientStatus.SelectCharacter);
            // Both events are static, so they are removed again in OnDestroy; otherwise the
            // destroyed panel would keep receiving callbacks.
            CharactersPanel.OnGrantedCharacterChanged += OnSelectedCharacterChanged;
            PlayFabLoginCtrl.onLogOut += OnLogOut;
        }
        private void OnLogOut()
        {
            selectedCharacterId = null;
        }
        [UsedImplicitly]
        private void OnDestroy()
        {
            CharactersPanel.OnGrantedCharacterChanged -= OnSelectedCharacterChanged;
            PlayFabLoginCtrl.onLogOut -= OnLogOut;

            lobbyPlayerModelController?.Clear();
        }
        private void OnSelectedCharacterChanged(string newCharacter)
        {
            // Ignoring a repeated id keeps a re-raised event from resetting the progress state and
            // reloading the lobby model.
            if (selectedCharacterId == newCharacter)
            {
                return;
            }

            selectedCharacterId = newCharacter;
            // UpdatePanel also clears _inProgress, so choosing a different hero makes picking
            // possible again.
            UpdatePanel();

            lobbyPlayerModelController?.SetCharacterWithDefaultWeapon(gameObject.name, selectedCharacterId, false);
        }

        private void OnEnable()
        {
            UIPanelsHandler.RegisterPanel(HandledPanel.CharacterSelection, true);

            // Load-test bots pick automatically. Armorer is the default, then the first candidate
            // the player does not own is taken. A null list takes the first candidate, and owning
            // all five keeps Armorer. The bot then requests it and still falls through to the
            // normal branch below.
            if (LoadTestBotsHandler.IsLoadTestBot)
            {
                var candidates = new List<string>()
                {
                    "Character-Armorer",
                    "Character-Scout",
                    "Character-Tank",
                    "Character-Skunk",
                    "Character-Cat",
                };

                selectedCharacterId = "Character-Armorer";
                foreach (var characterId in candidates)
                {
                    if (PlayFabCharacterCtrl.AvaileableCharacters == null ||
                        !PlayFabCharacterCtrl.AvaileableCharacters.Contains(characterId))
                    {
                        selectedCharacterId = characterId;
                        break;
                    }
                }
                
                OnPickCharacter();
            }

            // Only a free slot together with a level above zero shows the picker; every other case
            // goes straight to ShowNextPanel.
            if (PlayFabCharacterCtrl.HasEmptySlots() && PlayFabUserInfoCtrl.currentLevel > 0)
            {
                Metrica.ReportEvent("show_hero_selection");
                // With no heroes owned, the label asks for a first hero; otherwise it asks for a
                // new one.
                chooseYourHeroLabel.text = Localization.Get(PlayFabCharacterCtrl.AvaileableCharacters.Count == 0
                    ? "characters_menu_choose"
                    : "characters_menu_choose_new_hero");
                
                var infoPanel = UIHelper.AddChild(infoPanelHolder, infoPanelPrefab).GetComponent<CharacterInfoPanel>();
                infoPanel.HideBackButton();
                infoPanel.Show();

                charactersPanel.RefreshEnabledCharacters();
                charactersPanel.SelectFirstCharacter(CharactersPanelState.GrantNewCharacter);

                WindowManager.SetRootPanel(PanelType.CharacterSelectionPanel);
                // Needed when OnEnable is re-entered after a grant round trip, to hide the
                // progress state and clear _inProgress.
                UpdatePanel();
                
                CurrencyDisplay.Showed = false;
                // Restarts the ScreenTime clock for this showing.
                _showingPanelTime = Time.time;

                // The second-hero tutorial step is raised only when the player already owns at
                // least one hero.
                if (PlayFabCharacterCtrl.AvaileableCharacters.Count > 0)
                {
                    DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(
                        DynamicTutorialType.ChooseSecondHeroTutorial,
                        DynamicTutorialStepType.SelectSecondCharacter,
                        true
                    );    
                }
            }
            else
            {
                ShowNextPanel();
            }
        }

        [UsedImplicitly]
        private void OnDisable()
        {
            UIPanelsHandler.RegisterPanel(HandledPanel.CharacterSelection, false);
            CurrencyDisplay.Showed = true;
            FriendsOverlayPanel.Show = true;   
            // Removes the info panels added by OnEnable so the next showing starts fresh.
            infoPanelHolder.DestroyAllChilds();
        }
        #endregion
    #region Pick character
        /// <summary>
        /// Starts the chain GetNewCharacter, then OnCharacterGeted, then UpdateUserInfo, then
        /// UpdateUserInfoCallback, which finally calls OnEnable.
        /// </summary>
        public void OnPickCharacter()
    {
            if (_inProgress)
            {
                return;
            }
            
            PlayFabCharacterCtrl.GetNewCharacter(selectedCharacterId, ScreenTime, OnCharacterGeted);
            _inProgress = true;
            activePart.SetActive(false);
            progression.SetActive(true);
            // Marks the requested character as a new item.
            NewItemsCtrl.AddNewItem(selectedCharacterId);
        }

        private void UpdatePanel()
        {
            _inProgress = false;

            activePart.SetActive(true);
            progression.SetActive(false);
        }

        private void OnCharacterGeted(bool result)
        {
            // The grant result is not inspected; user info is refreshed either way, and the re-run
            // of OnEnable decides what comes next.
            PlayFabUserInfoCtrl.UpdateUserInfo(UpdateUserInfoCallback, true, true, false, false, false, false, false);
        }

        private void UpdateUserInfoCallback(bool result)
        {
            // Re-evaluates empty slots and level using the refreshed user info.
            OnEnable();
        }
        #endregion

        private void ShowNextPanel()
        {
            // Finishes the second-hero tutorial once the second unlock level is reached; with
            // unlock levels [1, 5], level 6 finishes it and level 4 does not.
            if (PlayFabUserInfoCtrl.currentLevel > 0)
            {
                var levelRequierementToTakeCharacter = PlayFabCharacterCtrl.CharactersUnlockLevels();
                if (levelRequierementToTakeCharacter.Count > 1 && levelRequierementToTakeCharacter[1] <= PlayFabUserInfoCtrl.currentLevel)
                {
                    DynamicTutorialsController.Instance.FinishTutorial(DynamicTutorialType.ChooseSecondHeroTutorial);
                }
            }

            // When no character is equipped yet, the first owned one is equipped and the player
            // joins Team0 if not already in a group.
            if (string.IsNullOrEmpty(EquipmentManager.SelectedCharacterId) &&
                PlayFabCharacterCtrl.AvaileableCharacters.Count > 0)
            {
                EquipmentManager.SelectedCharacterId = PlayFabCharacterCtrl.AvaileableCharacters[0];

                if (!MatchGroupController.IsInGroup)
                {
                    MatchGroupController.PushSelfToGroup(Team.Team0);
                }
            }

            // This panel is hidden first; the callback activates the match panel and runs
            // tutorials once that root panel is available.
            gameObject.SetActive(false);
            WindowManager.SetRootPanel(PanelType.MatchGamePanel, false,
                rootPanel =>
                {
                    rootPanel.GetComponent<MatchGamePanel>().Activate();
                    TutorialManager.ProcessTutorials();
                }
            );
        }
    }
}
