/*
 * Lazily caches a player-prefs revision in static state; the first GetPlayerPrefsRevision call
 * runs the read step, which sets it to 0.
 */
using System;
using UnityEngine;

namespace Core.Configs
{
    public static class LocalGameConfigsHandler
    {
        /// <summary>
        /// -1 means not read yet; any other value is returned as cached.
        /// </summary>
        private static int playerPrefsRevision = -1;
        
        public static int GetPlayerPrefsRevision()
        {
            if (playerPrefsRevision == -1)
            {
                ReadLocalGameConfigs();
            }

            return playerPrefsRevision;
        }
        
        private static void ReadLocalGameConfigs()
        {
            playerPrefsRevision = 0;
        }
        
        private static int GetPrefsRevision(string revisionLine) {
            try {
                // Example: "PlayFabIdPrefs: 12" loses its spaces and prefix and parses to 12;
                // malformed or null input is logged and gives 0.
                return int.Parse(revisionLine.Replace(" ", "").Replace("PlayFabIdPrefs:", ""));
            }
            catch (Exception ex) {
                Debug.LogError("Error while read config: " + ex.Message);
                return 0;
			}
		}
	}
}
