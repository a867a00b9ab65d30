/*
 * Inspector-serialized configuration for the client, read through Client.Settings. It holds the
 * PlayFab connection data, game type, cohort setup, local login credentials, logging and load-test
 * switches, and default region values.
 */
using System;
using Core.GameType;
using Core.Matchmaking;
using JetBrains.Annotations;
using UnityEngine;
using UnityHelpers;
using Object = System.Object;

namespace Core
{
    /// <summary>
    /// A struct, so Client.Settings hands callers a copy, and changing that copy does not change
    /// the serialized settings.
    /// </summary>
    [Serializable]
    public struct ClientSettings
    {
        /// <summary>
        /// Private with a read-only accessor below, so other code can read the connection data but
        /// not replace it.
        /// </summary>
        [SerializeField, UsedImplicitly] private PlayFabConnectionData playFabConnectionData;
        [SerializeField, UsedImplicitly] public GameTypes GameType;
        [SerializeField] public CohortsConfig CohortsConfig;
        /// <summary>
        /// Login and Password are public fields and are serialized by Unity without
        /// [SerializeField].
        /// </summary>
        [Header("Local Game Auth Data")]
        public string Login;
        public string Password;
        [SerializeField, UsedImplicitly] public bool JoinToStartedGames;
        [SerializeField] public bool WriteLogFile;
        [SerializeField] public bool IsLoadTestBot;
        /// <summary>The machine of the load-test bots' orchestrator, which listens for their UDP messages.</summary>
        [SerializeField] public string LoadTestOrchestratorHost;
        
        [Header("Region Options")]
        [SerializeField] public string DefaultCountryCode;
        [SerializeField] public string DefaultCountinentCode;
        [SerializeField] public string DefaultRegionName;
        /// <summary>
        /// Default region values can be forced while running in the editor.
        /// </summary>
        [SerializeField] public bool UseDefaultRegionInEditor;
        public PlayFabConnectionData PlayFabConnectionData => playFabConnectionData;
    }

}
