using System;
using System.Collections.Generic;
using PlayFab.ClientModels;
using SolleTia.BackEnd;
using Tutorial.DynamicTutorial;

namespace UI.UGUI
{
    /// <summary>
    /// State of the tutorial parts. Each part's state is kept in the player's data under
    /// "tutorial_" plus the part's number. ProcessTutorials starts the next part of the lobby
    /// sequence (combat, abilities and weapons, reinforcements and towers, character upgrade); the
    /// other parts are started and finished by their own windows and scenes.
    /// </summary>
    public static class TutorialManager
    {
        private const string USER_DATA_KEY_PREFIX = "tutorial_";

        /// <summary>
        /// Lobby parts in the order ProcessTutorials offers them.
        /// </summary>
        private static readonly TutorialType[] processedParts =
        {
            TutorialType.TutorialCombat,
            TutorialType.TutorialAbilitiesAndWeapons,
            TutorialType.TutorialReinforcementsAndTowers,
            TutorialType.TutorialCharacterUpgrade
        };

        private static readonly Dictionary<TutorialType, TutorialPartInfo> parts = CreateParts();

        private static bool combatTutorJustPassed;

        public static event Action OnTutorialPartFinished;

        public static Action<bool> OnShowLoadingOverlay;

        public static bool ShowLoadingOverlay { get; private set; }

        public static bool TutorialIsActive => IsTutorialInProgress();

        public static void LoadTutorialState(Dictionary<string, UserDataRecord> userData)
        {
            foreach (var part in parts.Values)
            {
                part.inProgress = false;
                part.state = TutorialState.TutorialNotPassed;
                if (userData != null && userData.TryGetValue(KeyOf(part.type), out var record) &&
                    int.TryParse(record?.Value, out var storedState) && Enum.IsDefined(typeof(TutorialState), storedState))
                {
                    part.state = (TutorialState)storedState;
                }
            }
            DynamicTutorialsController.LoadStates(userData);
        }

        public static void OnLogout()
        {
            foreach (var part in parts.Values)
            {
                part.inProgress = false;
                part.state = TutorialState.TutorialNotPassed;
            }
            combatTutorJustPassed = false;
            SetLoadingOverlay(false);
            DynamicTutorialsController.LoadStates(null);
        }

        public static bool IsTutorialInProgress()
        {
            foreach (var part in parts.Values)
            {
                if (part.inProgress)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool IsTutorialInProgress(TutorialType type)
        {
            return parts[type].inProgress;
        }

        /// <summary>
        /// The parts that are played inside a match.
        /// </summary>
        public static bool IsInGameTutorialInProgress()
        {
            return IsTutorialInProgress(TutorialType.TutorialCombat) ||
                   IsTutorialInProgress(TutorialType.TutorialInGameTowersReinforcements);
        }

        /// <summary>
        /// Passed or skipped.
        /// </summary>
        public static bool IsTutorialPartAlreadyPassed(TutorialType type)
        {
            return parts[type].state != TutorialState.TutorialNotPassed;
        }

        public static bool IsTutorialPartNotPassed(TutorialType type)
        {
            return parts[type].state == TutorialState.TutorialNotPassed;
        }

        /// <summary>
        /// True from the end of the combat tutorial until the next tutorial processing in the
        /// lobby, so pop-ups wait for the player to be back.
        /// </summary>
        public static bool CombatTutorJustPassed()
        {
            return combatTutorJustPassed;
        }

        public static bool HasAvailableTutorialPart()
        {
            return PlayFabCtrl.IsLogged && GetNextPart() != null;
        }

        public static void StartTutorialPart(TutorialType type)
        {
            foreach (var part in parts.Values)
            {
                part.inProgress = part.type == type;
            }
            // The match buttons read TutorialIsActive: locked until the part finishes.
            if (MatchButtonController.Instance != null)
            {
                MatchButtonController.Instance.UpdateMatchButtons();
            }
            if (type == TutorialType.TutorialCombat)
            {
                // The combat match is being found and loaded.
                SetLoadingOverlay(true);
            }
        }

        /// <summary>
        /// Finishes the parts in progress.
        /// </summary>
        public static void FinishTutorialPart(bool processNext = true)
        {
            foreach (var part in new List<TutorialPartInfo>(parts.Values))
            {
                if (part.inProgress)
                {
                    FinishTutorialPart(part.type, false);
                }
            }
            if (processNext)
            {
                ProcessTutorials();
            }
        }

        /// <summary>
        /// Marks the part passed and saves it; with processNext the next part is offered at once.
        /// </summary>
        public static void FinishTutorialPart(TutorialType type, bool processNext = true)
        {
            var part = parts[type];
            part.inProgress = false;
            part.state = TutorialState.TutorialPassed;
            if (type == TutorialType.TutorialCombat)
            {
                combatTutorJustPassed = true;
                SetLoadingOverlay(false);
            }
            PlayFabUserInfoCtrl.SavePrivateData(
                new Dictionary<string, string> { { KeyOf(type), ((int)part.state).ToString() } }, null);
            OnTutorialPartFinished?.Invoke();
            if (processNext)
            {
                ProcessTutorials();
            }
        }

        /// <summary>
        /// Called whenever the client goes back to the menu: a combat tutorial still running ends
        /// with the match.
        /// </summary>
        public static void OnFinishCombat()
        {
            if (IsTutorialInProgress(TutorialType.TutorialCombat))
            {
                FinishTutorialPart(TutorialType.TutorialCombat, false);
            }
            SetLoadingOverlay(false);
        }

        /// <summary>
        /// Offers the next lobby part when none is running: the combat part through its start
        /// window, the others through the tutorial step system of the lobby.
        /// </summary>
        public static void ProcessTutorials()
        {
            bool canOffer = PlayFabCtrl.IsLogged && !IsTutorialInProgress();
            var next = canOffer ? GetNextPart() : null;
            // The combat part's window is awake in the lobby, and shown only while that part is offered.
            var window = StartDeathMatchForestTutorialWindow.Instance;
            if (window != null && next != TutorialType.TutorialCombat)
            {
                window.gameObject.SetActive(false);
            }
            if (!canOffer)
            {
                return;
            }
            combatTutorJustPassed = false;

            if (next == null)
            {
                return;
            }

            switch (next.Value)
            {
                case TutorialType.TutorialCombat:
                    var matchButtons = MatchButtonController.Instance;
                    if (window != null && matchButtons != null)
                    {
                        matchButtons.PrepareForCombatTutorial();
                        window.ShowWindow(matchButtons.StartCombatTutorial);
                        window.InitAutoStart();
                    }
                    break;
                case TutorialType.TutorialAbilitiesAndWeapons:
                    if (TutorialSystemCtrl.Instance != null)
                    {
                        StartTutorialPart(next.Value);
                        TutorialSystemCtrl.Instance.ConfigureForAbilitiesAndWeaponsTutorial();
                    }
                    break;
                case TutorialType.TutorialReinforcementsAndTowers:
                    if (TutorialSystemCtrl.Instance != null)
                    {
                        StartTutorialPart(next.Value);
                        TutorialSystemCtrl.Instance.ConfigureForTowersAndReinforcementsTutorial();
                    }
                    break;
                case TutorialType.TutorialCharacterUpgrade:
                    if (TutorialSystemCtrl.Instance != null)
                    {
                        StartTutorialPart(next.Value);
                        TutorialSystemCtrl.Instance.ConfigureForCharacterUpgradeTutorial();
                    }
                    break;
            }
        }

        private static TutorialType? GetNextPart()
        {
            foreach (var type in processedParts)
            {
                if (IsTutorialPartNotPassed(type))
                {
                    return type;
                }
            }
            return null;
        }

        private static void SetLoadingOverlay(bool show)
        {
            if (ShowLoadingOverlay == show)
            {
                return;
            }
            ShowLoadingOverlay = show;
            OnShowLoadingOverlay?.Invoke(show);
        }

        private static string KeyOf(TutorialType type)
        {
            return USER_DATA_KEY_PREFIX + (int)type;
        }

        private static Dictionary<TutorialType, TutorialPartInfo> CreateParts()
        {
            var result = new Dictionary<TutorialType, TutorialPartInfo>();
            foreach (TutorialType type in Enum.GetValues(typeof(TutorialType)))
            {
                result[type] = new TutorialPartInfo(type, TutorialState.TutorialNotPassed);
            }
            return result;
        }
    }
}
