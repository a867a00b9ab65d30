/*
 * Confirmation panel for leaving a battle or skipping the tutorial, with its label picked in Start
 * by whether a tutorial is active. ConfirmQuit queues a frontend refresh of user info, inventory
 * and offers, flags the leave for game-state metrics and hides the panel. It then exits by one of
 * three paths: a tutorial skip, a game that has already finished, or a live match that is told
 * about the leave before a delayed exit.
 */
using BackEnd;
using Core;
using static Core.Client;
using Core.Metrica;
using Core.Network.UnityNetworkMessages;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using UI.UGUI;
using UI.UGUI.Offers;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Debug = Core.Debug;
using Localization = UI.UGUI.Localization;

namespace Assets.Scripts.UI.Options
{
    public class UIGameExitPanel : MonoBehaviour
    {
        [SerializeField] private string tutorialLocalizationKey = "skip_tutorial_confirmation_label";
        [SerializeField] private string realBattleLocalizationKey = "ingame_quit_confirm_message";

        [SerializeField] private GameObject content;
        [SerializeField] private Text label;

        void Start() {
            content.SetActive(false);
            // Chosen once in Start, so the text does not follow later changes of tutorial state.
            label.text = TutorialManager.TutorialIsActive 
                ? Localization.Get(tutorialLocalizationKey)
                : Localization.Get(realBattleLocalizationKey);
        }

        public void Hide() {
            content.SetActive(false);
        }

        public void Show() {
            content.SetActive(true);
        }

        [UsedImplicitly]
        public void ConfirmQuit()
        {
            // Queued rather than run here; it also allows offer popups to show again.
            WindowManager.AddFrontendAction( () => {
                PlayFabUserInfoCtrl.UpdateUserInfo();
                PlayFabInventoryCtrl.UpdateInventory();
                Core.Debug.Log("Inventory updated!");

                OffersPopupCtrl.CanShowOffresPopups = true;
                PlayFabOffersCtrl.UpdateOffers();
            });

            GameStateMetricaManager.IsLeaveButton = true;
            Hide();

            if (TutorialManager.IsInGameTutorialInProgress())
            {
                MusicCtrl.ForceSetState(MusicCtrl.State.InMenu);
                // Read before FinishTutorialPart so the check reflects the state at the moment of
                // quitting.
                var isInCombatTutorial = TutorialManager.IsTutorialInProgress(TutorialType.TutorialCombat);

                TutorialManager.FinishTutorialPart(false);

                if (!isInCombatTutorial)
                {
                    //dont send this event on tutorial finish
                    Core.Metrica.Metrica.ReportEvent("skip_tutorial_button");
                }
                Client.ClientController.ExitToMenu();
            }
            else
            {
                // A finished game needs no leave notice, so the client exits to the menu at once.
                if (StatusManager.IsInFinishGameState)
                {
                    Client.ClientController.ExitToMenu();
                }
                else
                {
                    var message = new UserLeaveMessage {
                        PlayFabId = PlayFabCtrl.PlayFabId
                    };
                    // Send is skipped when there is no current connection.
                    Core.SharedSingletons.NetworkController.ConnectionController.CurrentConnection?.Send(110, message);

                    // The exit waits for an offset of 2 given to the shared coroutine helper
                    // instead of running right after Send.
                    SharedSingletons.CoroutinesController.StartSimpleTimeOffsetCoroutine(() => { Client.ClientController.ExitToMenu(); }, 2);
                }
            }
        }
    }
}
