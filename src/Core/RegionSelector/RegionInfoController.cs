/*
 * Chooses the game server region for the logged-in player, first from the player's location and
 * then by pinging every region. Region data comes from title data under the regionsInfo key, and
 * the location comes from read-only user data. Each arrival calls DefineBestRegion, which does
 * nothing until both are present. The location picks a starting region by country, then continent,
 * then a default, and setting it fires OnRegionGetted. One ping coroutine per region then reports
 * through OnPingReceived, and once all regions have reported, SelectBestRegionByPing may switch to
 * a faster region and locks the choice until logout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.NetworkInformation;

using SolleTia.BackEnd;

using UnityEngine;

using Ping = UnityEngine.Ping;

namespace Core.RegionSelector
{
    public class RegionInfoController
    {
        private const string ServersRegionsInfoKey = "regionsInfo";
        /// <summary>
        /// Seconds of unscaled time each single address gets to answer before the next address of
        /// that region is tried.
        /// </summary>
        private const float PING_TIME_OUT_IN_SECONDS = 5f;

        private string currentRegion;

        public Action<string> OnRegionGetted;

        public string CurrentRegion
        {
            get => currentRegion;
            // Every assignment fires OnRegionGetted, even when the value is unchanged, so logout
            // also notifies listeners with an empty string.
            private set
            {
                currentRegion = value;
                OnRegionGetted?.Invoke(currentRegion);
            }
        }

        private ServersRegionsInfo serversRegionsInfo;

        private string playFabCountryCode;
        public string PlayFabCountryCode => playFabCountryCode;

        private string playFabContinentCode;
        /// <summary>
        /// Set once the ping comparison finishes; while true, both the location lookup and the
        /// pinging are skipped until OnLogOut clears it.
        /// </summary>
        private bool isBestRegionSetted;
        public Action<string, float?> OnPingReceived;

        public RegionInfoController()
        {
            PlayFabLoginCtrl.onLogOut += OnLogOut;
            PlayFabTitleDataCtrl.OnTitleDataKeysUpdated += GetServersRegionsInfo;
            PlayFabUserInfoCtrl.onUpdateReadOnlyData += GetPlayFabCountryCode;
            // Wiring the ping callback to the selection makes each finished region trigger a new
            // check.
            OnPingReceived += SelectBestRegionByPing;
        }

        private void GetServersRegionsInfo(Dictionary<string, string> changedKeys)
        {
            // Title data updates for other keys are ignored, so the region table is reloaded only
            // when its own key changed.
            if (!changedKeys.ContainsKey(ServersRegionsInfoKey))
                return;

            serversRegionsInfo = PlayFabTitleDataCtrl.GetTitleDataValue<ServersRegionsInfo>(ServersRegionsInfoKey);
            DefineBestRegion();
        }

        private void GetPlayFabCountryCode()
        {
            // Only the first reported location is used. A missing country code falls back to both
            // default codes with an error log, while a missing continent alone falls back to the
            // default continent and keeps the country.
            if (PlayFabUserInfoCtrl.Locations != null && PlayFabUserInfoCtrl.Locations.Count > 0)
            {
                var code = PlayFabUserInfoCtrl.Locations[0].CountryCode.ToString();
                if (!string.IsNullOrEmpty(code))
                {
                    playFabCountryCode = code;
                    var continentCode = PlayFabUserInfoCtrl.Locations[0].ContinentCode.ToString();
                    if (!string.IsNullOrEmpty(continentCode))
                        playFabContinentCode = continentCode;
                    else
                        playFabContinentCode = Client.Settings.DefaultCountinentCode;
                    DefineBestRegion();
                    return;
                }
            }

            Debug.LogError("PlayFab doesn't have User locations! Setted default location = " +
                           Client.Settings.DefaultCountryCode);
            playFabCountryCode = Client.Settings.DefaultCountryCode;
            playFabContinentCode = Client.Settings.DefaultCountinentCode;
            DefineBestRegion();
        }

        private void DefineBestRegion()
        {
            // Order matters: FindBestRegion needs a non-empty CurrentRegion, which SetRegionByCode
            // provides.
            SetRegionByCode();
            FindBestRegion();
        }

        private void SetRegionByCode()
        {
            // Needs both the region table and a country code, so whichever of the two events
            // arrives first returns here and the second does the work.
            if (isBestRegionSetted || String.IsNullOrEmpty(playFabCountryCode) || serversRegionsInfo == null)
                return;

            foreach (var regionInfo in serversRegionsInfo.regionsInfo)
            {
                foreach (var countryCode in regionInfo.countryCodes)
                {
                    if (countryCode == playFabCountryCode)
                    {
                        CurrentRegion = regionInfo.id;
                        return;
                    }
                }
            }

            // Continent matching runs only after every region failed the country match, so a
            // country match anywhere wins. For example, if country DE is listed nowhere but
            // continent EU is listed in region eu, the result is eu.
            foreach (var regionInfo in serversRegionsInfo.regionsInfo)
            {
                foreach (var continent in regionInfo.continents)
                {
                    if (continent == playFabContinentCode)
                    {
                        CurrentRegion = regionInfo.id;
                        return;
                    }
                }
            }

            Debug.LogError("Can't find region for country with code: " + playFabCountryCode + ". Set default = " +
                           serversRegionsInfo.defaultRegionId);
            CurrentRegion = serversRegionsInfo.defaultRegionId;
        }


        private void FindBestRegion()
        {
            if (isBestRegionSetted || String.IsNullOrEmpty(CurrentRegion) || serversRegionsInfo == null)
                return;

            // One coroutine per region, each starting at its first address; they run in parallel
            // and finish in any order.
            foreach (var regionPingData in serversRegionsInfo.regionsInfo)
            {
                SharedSingletons.CoroutinesController.StartSimpleCoroutine(PingServersDataCoroutine(regionPingData, 0));
            }
        }

        private IEnumerator PingServersDataCoroutine(RegionPingData data, int index)
        {
            // Real-time waits and unscaled delta time keep the timeout independent of
            // Time.timeScale.
            yield return new WaitForSecondsRealtime(0.01f);

            Debug.LogServer("Ping start for: " + data.id + " ip:" + data.adresses[index]);
            Ping newPing = new Ping(data.adresses[index]);
            for (float timeOut = PING_TIME_OUT_IN_SECONDS; !newPing.isDone && timeOut > 0; timeOut -= Time.unscaledDeltaTime)
            {
                yield return null;
            }

            // On timeout the next address of the same region is tried in a new coroutine. Only
            // when the last address also times out is the region reported, with a null round trip
            // time.
            if (newPing.isDone == false)
            {
                if (index + 1 < data.adresses.Length)
                {
                    Debug.LogErrorServer("Ping(time out) for: " + data.id + " ip:" + data.adresses[index] + " - Start next");
                    data.IpStatus = IPStatus.BadRoute;
                    data.RoundTripTime = null;

                    SharedSingletons.CoroutinesController.StartSimpleCoroutine(PingServersDataCoroutine(data, index + 1));
                }
                else
                {
                    Debug.LogErrorServer("Ping(time out) for: " + data.id + " ip:" + data.adresses[index] + " - Fail region!");
                    data.IpStatus = IPStatus.BadRoute;
                    data.RoundTripTime = null;
                    OnPingReceived?.Invoke(data.id, data.RoundTripTime);
                }
            }
            else
            {
                Debug.LogServer($"Ping Success for: {data.id} ip:{data.adresses[index]} ping: {newPing.time}");
                data.IpStatus = IPStatus.Success;
                data.RoundTripTime = newPing.time;
                OnPingReceived?.Invoke(data.id, data.RoundTripTime);
            }

            // Runs on every outcome, including the timeout path that handed over to a new
            // coroutine.
            newPing.DestroyPing();
        }

        private void SelectBestRegionByPing(string id, float? value)
        {
            // Ignores the single reported value and rescans the stored times of all regions once
            // every region has ping info.
            if (serversRegionsInfo == null || serversRegionsInfo.IsAllPingInfoGetted() == false)
                return;

            float? currentRegionRoundTripTime = null;
            float? minimalRoundTripTime = null;
            var minimalPingRegion = CurrentRegion;
            foreach (var currentCheckedRegionData in serversRegionsInfo.regionsInfo)
            {
                if (currentCheckedRegionData.id == CurrentRegion)
                    currentRegionRoundTripTime = currentCheckedRegionData.RoundTripTime;
                else if (currentCheckedRegionData.RoundTripTime != null &&
                         (minimalRoundTripTime == null ||
                          currentCheckedRegionData.RoundTripTime < minimalRoundTripTime))
                {
                    minimalRoundTripTime = currentCheckedRegionData.RoundTripTime;
                    minimalPingRegion = currentCheckedRegionData.id;
                }
            }

            // Switches only if the current region has no time or is slower than the fastest other
            // region by more than maxPingDifference. For example, with current 120, fastest other
            // 60 and difference 50, 120 > 110, so it switches; at 100 it stays. If no other region
            // answered, minimalPingRegion is still the current one and nothing changes.
            if (minimalPingRegion != CurrentRegion && (currentRegionRoundTripTime == null || currentRegionRoundTripTime
                                                   > minimalRoundTripTime +
                                                   serversRegionsInfo.maxPingDifference))
                CurrentRegion = minimalPingRegion;

            // Set even when the region did not change, which stops later events from re-running
            // the lookup and pings.
            isBestRegionSetted = true;
            Debug.LogMatchMaking("Best region is finded! It's " + CurrentRegion);
        }

        /// <summary>
        /// Clears the lock and country code so the next login runs the whole selection again; the
        /// stored region table and its ping results are kept.
        /// </summary>
        private void OnLogOut()
        {
            isBestRegionSetted = false;
            playFabCountryCode = "";
            CurrentRegion = "";
        }
    }

    [System.Serializable]
    public class RegionPingData
    {
        public string id;
        public string[] adresses;
        public string[] continents;
        public string[] countryCodes;

        /// <summary>
        /// Both setters mark the region as reported whatever value is written, including a null
        /// round trip time.
        /// </summary>
        public IPStatus IpStatus
        {
            get => ipStatus;
            set
            {
                ipStatus = value;
                IsPingInfoGetted = true;
            }
        }

        private float? roundTripTime = null;

        public float? RoundTripTime
        {
            get => roundTripTime;
            set
            {
                roundTripTime = value;
                IsPingInfoGetted = true;
            }
        }

        public bool IsPingInfoGetted { get; private set; }
        public IPStatus ipStatus = IPStatus.NoResources;
    }

    [System.Serializable]
    public class ServersRegionsInfo
    {
        public string defaultRegionId;
        public float maxPingDifference;
        public RegionPingData[] regionsInfo;

        /// <summary>
        /// False when the array is null, true for an empty array, and otherwise true only when
        /// every region was marked by a setter.
        /// </summary>
        public bool IsAllPingInfoGetted()
        {
            if (regionsInfo == null)
            {
                return false;
            }

            foreach (var data in regionsInfo)
            {
                if (!data.IsPingInfoGetted)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
