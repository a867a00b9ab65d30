/*
 * Holds the client's process-wide services in static properties so any code can reach them without
 * references being passed around. Initialize creates the services built here, while
 * ClientController, ScenesManager, MatchGroupController and UiManager are assigned from outside.
 * Settings reads through ClientController, so it throws until a controller has been assigned.
 */
using System;
using ClientMigration.PunishSystem;
using Core.GameLogic.UI;
using Core.RegionSelector;
using Core.ScenesLoading;
using PlayFabHelpers;
using UnityHelpers;

namespace Core
{
    public static class Client
    {
        public static ClientController ClientController { get; set; }
        public static ClientSettings Settings => ClientController.Settings;

        public static ClientStatusManager StatusManager { get; private set; }
        public static ScenesManagerClient ScenesManager { get; set; }
        public static MatchGameGroup.MatchGroupController MatchGroupController { get; set; }
        public static UiManager UiManager { get; set; }
        public static PlayerPrefsHandler PlayerPrefsHandler { get; private set; }
        public static PlayFabUpgradesRefresher PlayFabUpgradesRefresher { get; set; }

        public static PlayFabCharactersGranter PlayFabCharactersGranter { get; set; }
        
        public static MatchingPunishManager MatchingPunishManager { get; private set; }
        
        public static RegionInfoController RegionInfoController { get; private set; }
        
        /// <summary>
        /// Raised by ClientController with Unity's pause flag; ConnectionControllerClient
        /// subscribes here to force a reconnect.
        /// </summary>
        public static Action<bool> OnApplicationPause { get; set; }

        /// <summary>
        /// Replaces each service it creates, so a second call discards the earlier instances along
        /// with any state they hold.
        /// </summary>
        public static void Initialize()
        {
            // Unity's frame cap, which also sets how often ClientController's end-of-frame state
            // loop runs.
            UnityEngine.Application.targetFrameRate = 30;
            StatusManager = new ClientStatusManager(ClientStatusType.StateUndefined);
            PlayerPrefsHandler = new PlayerPrefsHandler();
            PlayFabUpgradesRefresher = new PlayFabUpgradesRefresher();
            MatchingPunishManager = new MatchingPunishManager();
            RegionInfoController = new RegionInfoController();
            PlayFabCharactersGranter = new PlayFabCharactersGranter();
        }
    }
}
