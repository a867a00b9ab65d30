/*
 * A persistent Unity component that starts the client and then keeps the client status in step
 * with scene loading and the connected server's status. Awake wires the static Client and
 * SharedSingletons services; Start launches a loop that runs every frame, creates the match group,
 * and subscribes to scene-loaded and status-change events so the menu game state can be restored.
 * It also exposes matchmaking start and stop and an exit-to-menu flow that first waits for the
 * user info and statistics refreshes to finish.
 */
using System;
using System.Collections;
using Core.GameLogic;
using Core.LoadTestBots;
using Core.Matchmake;
using Core.Network;
using Core.ScenesManagment;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityHelpers;

namespace Core
{
    public class ClientController : MonoBehaviour
    {
        [SerializeField, UsedImplicitly] private ClientSettings clientSettings;
        
        public ClientSettings Settings => clientSettings;
        
        [UsedImplicitly]
        private void Awake()
        {
            // Keeps this object, and the coroutine loop it starts, alive across scene loads.
            DontDestroyOnLoad(gameObject);
            // Created first because later services may start coroutines through
            // SharedSingletons.CoroutinesController.
            SharedSingletons.CreateCoroutinesController();
            
            // Must be assigned before Client.Initialize, since Client.Settings reads through this
            // reference.
            Client.ClientController = this;

            Debug.InitializeFileWriting();
            Client.Initialize();
            SharedSingletons.Initialize();

            gameObject.AddComponent<SynchronicTime>();

            Debug.Log($"Client and SharedSingletons initialized.");
        }

        [UsedImplicitly]
        protected void OnDestroy()
        {
            // Clears the static only if it still points here, so a replacement controller that
            // registered later is not unhooked.
            if (Client.ClientController == this)
            {
                Client.ClientController = null;
            }
        }
        
        [UsedImplicitly] private void Start()
        {
            if (LoadTestBotsHandler.IsLoadTestBot)
            {
                LoadTestBotsHandler.InitializeMonitors();
                LoadTestBotsHandler.InitializeListener();
                LoadTestBotsHandler.DisableSounds();
            }

            StartCoroutine(UpdateCoroutine());

            // Created in Start rather than Awake, so StartMatchmaking and ExitToMenu expect Start
            // to have run.
            Client.MatchGroupController = new MatchGameGroup.MatchGroupController();

            // Client.ScenesManager is not assigned in Awake or Client.Initialize, so it must be
            // set before Start runs or this line throws.
            Client.ScenesManager.OnCompleteLoading += OnLoadScene;
            Client.StatusManager.OnChange += OnChangeStatus;
        }

        [UsedImplicitly]
        private void OnApplicationPause(bool pause)
        {
            Client.OnApplicationPause?.Invoke(pause);
        }
        
        public void StartMatchmaking(bool reset = true)
        {
            // Expected players are cleared on every call, while reset=false keeps the expected
            // match data.
            Client.MatchGroupController.KickAllExpectedPlayers();
            
            if (reset)
            {
                SharedSingletons.NetworkController.MatchmakingController.ExpectedMatchData.Reset();
            }
            
            // A player in a group uses the group state; everyone else searches for a match.
            if (Client.MatchGroupController.IsInGroup)
            {
                SharedSingletons.NetworkController.MatchmakingController.StartMatchMaking(MatchmakingController.MatchmakerState.InGroupMatch);
                return;
            }

            SharedSingletons.NetworkController.MatchmakingController.StartMatchMaking(MatchmakingController.MatchmakerState.FindMatch);
        }
        
        public void StopMatchmaking()
        {
            SharedSingletons.NetworkController.MatchmakingController.StopMatchMaking();
        }

        /// <summary>
        /// The network state is cleared even when the main menu is already loaded; only the scene
        /// change and the stats refresh are skipped then.
        /// </summary>
        public void ExitToMenu()
        {
            SharedSingletons.NetworkController.MatchmakingController.StopMatchMaking();
            SharedSingletons.NetworkController.MatchmakingController.ExpectedMatchData.Reset();
            SharedSingletons.NetworkController.ServerController.SetServer(null);
            SharedSingletons.NetworkController.ServerController.LastGameController.ClearServer();
            global::UI.UGUI.TutorialManager.OnFinishCombat();

            if (Client.ScenesManager.IsCurrentScenesSet(SceneType.MainMenu))
            {
                return;
            }

            SharedSingletons.CoroutinesController.StartSingletonCoroutine(nameof(ExitFromGameCoroutine), ExitFromGameCoroutine());
        }
        
        /// <summary>
        /// Polls every 0.1 s of real time until both the user-info and statistics callbacks have
        /// fired, and only then loads the menu. If either callback never arrives, the loop keeps
        /// waiting.
        /// </summary>
        private IEnumerator ExitFromGameCoroutine()
        {
            bool statisticsResult = false;
            bool userInfoResult = false;
            PlayFabUserInfoCtrl.UpdateUserInfo((_) => { userInfoResult = true;}, true);
            PlayFabUserInfoCtrl.UpdateStatistics(()=>{statisticsResult = true;});
            while (true)
            {
                if (userInfoResult && statisticsResult)
                {
                    break;
                }
                yield return new WaitForSecondsRealtime(0.1f);
            }
            // Read after the wait, so it reflects the status at the moment the scene change
            // starts.
            if (Client.StatusManager.IsInGameState || Client.StatusManager.IsInFinishGameState)
            {
                StatisticCtrl.ExitFromIngame();
            }
            Client.ScenesManager.LoadScene(SceneType.MainMenu);
        }
        
        /// <summary>
        /// The first forced StateUndefined and the wait give a known starting status before the
        /// per-frame updates begin.
        /// </summary>
        private IEnumerator UpdateCoroutine()
        {
            Client.StatusManager.SetStatus(ClientStatusType.StateUndefined);

            yield return new WaitForEndOfFrame();

            while (true)
            {
                UpdateState();

                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// Scene loading takes priority over server status. With no server or no server data the
        /// status falls back to StateUndefined. Server statuses outside the listed cases leave the
        /// current status unchanged.
        /// </summary>
        private void UpdateState()
        {
            if (Client.ScenesManager.LoadingInProgress)
            {
                Client.StatusManager.SetStatus(ClientStatusType.StateGameStartLoading);

                return;
            }

            var serverStatus = SharedSingletons.NetworkController.ServerController.CurrentServer?.ServerData?.ServerStatus;

            if (serverStatus != null)
            {
                switch (serverStatus)
                {
                    case ServerStatusOnClient.Undefined:
                    {
                        Client.StatusManager.SetStatus(ClientStatusType.StateUndefined);
                        break;
                    }
                    case ServerStatusOnClient.Matching:
                    {
                        Client.StatusManager.SetStatus(ClientStatusType.StateMatchmaking);
                        break;
                    }
                    case ServerStatusOnClient.Loading:
                    {
                        Client.StatusManager.SetStatus(ClientStatusType.StatePlayerLoaded);
                        break;
                    }
                    case ServerStatusOnClient.Finished:
                    {
                        // Finished and InGame also switch the global GameState; the other server
                        // statuses change only the client status.
                        GameState.SetState(GameState.State.FinisBoard);
                        Client.StatusManager.SetStatus(ClientStatusType.StateGameFinished);
                        break;
                    }
                    case ServerStatusOnClient.InGame:
                    {
                        GameState.SetState(GameState.State.InGame);
                        Client.StatusManager.SetStatus(ClientStatusType.StateGameStarted);
                        break;
                    }
                }
            }
            else
            {
                Client.StatusManager.SetStatus(ClientStatusType.StateUndefined);
            }

        }

        private void OnLoadScene(ScenesSet set)
        {
            TrySetFrontendGameState();
        }

        private void OnChangeStatus(ClientStatusType newStatus)
        {
            TrySetFrontendGameState();
        }

        /// <summary>
        /// Sets the menu game state only when the main menu scene is current and the client is not
        /// in game or finished. For example, a status change to StateGameFinished while still on
        /// the main menu leaves GameState as it is. Exceptions are logged so that an error here
        /// does not escape into the event that raised it.
        /// </summary>
        private void TrySetFrontendGameState()
        {
            try
            {
                if (Client.ScenesManager.CurrenSceneType != SceneType.MainMenu)
                {
                    return;
                }

                if (Client.StatusManager.IsInFinishGameState || Client.StatusManager.IsInGameState)
                {
                    return;
                }
            
                GameState.SetState(GameState.State.InMenu);
            }
            catch (Exception e)
            {
                Debug.LogError($"OnLoadScene callback error: {e}");
            }
        }
    }
}
