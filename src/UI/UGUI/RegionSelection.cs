/*
 * Provides region labels and the chat channel name. Awake picks the region code from the system
 * language: Asia for any Chinese variant, Europe otherwise. GetRegionString maps that code to a
 * localized or literal label, falling back to North America. GetRegionChatName builds the channel
 * name from RegionInfoController's region, but switches to one shared channel for Russian-language
 * players and the listed country codes.
 */
using UnityEngine;
using static Core.Client;

using System.Linq;
using JetBrains.Annotations;

namespace UI.UGUI
{
    public class RegionSelection : MonoBehaviour
    {
        private const int REGION_EU = 0;
        private const int REGION_ASIA = 10;
        private const int REGION_NA = 20;

        private static string[] russianCountries = new string[] { "RU", "BY", "UA" };
        protected static int _currentRegion = REGION_EU;
        private static string lastChatId = "";

        public static string GetRegionString()
        {
            switch (_currentRegion)
            {
                case REGION_EU:
                    return Localization.Get("login_screen_server_europe");
                case REGION_ASIA:
                    return "Asia";
                case REGION_NA:
                    return Localization.Get("login_screen_server_north_america");
            }
            return Localization.Get("login_screen_server_north_america");
        }

        public static string GetRegionChatName()
        {
            var chatId = "Chat_R_" + RegionInfoController.CurrentRegion;

            // lastChatId holds the regional id, stored before the override below, so the log
            // prints once per region change rather than on every call.
            if (lastChatId != chatId)
            {
                lastChatId = chatId;
                Debug.Log("Connect to regional chat = " + chatId);
            }

            if (Localization.language == "RUSSIAN" || russianCountries.Contains(RegionInfoController.PlayFabCountryCode))
                chatId = "Chat_R_Russia";

            return chatId;
        }

        private static bool IsChina() => Application.systemLanguage == SystemLanguage.Chinese ||
                                         Application.systemLanguage == SystemLanguage.ChineseSimplified ||
                                         Application.systemLanguage == SystemLanguage.ChineseTraditional;

        [UsedImplicitly]
        private void Awake()
        {
            // The field is static, so the last Awake of any instance sets the region for every
            // caller.
            _currentRegion = IsChina() ? REGION_ASIA : REGION_EU;
        }
    }
}
