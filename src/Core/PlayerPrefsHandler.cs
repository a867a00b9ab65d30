/*
 * Saves and loads client preferences in Unity PlayerPrefs under fixed keys: rate-us counters and
 * block values, a build marker, and the last selected match type. Getters return PlayerPrefs'
 * defaults (0, 0f or an empty string) for keys that were never set.
 */
using Core.Matchmaking;
using SolleTia.BackEnd;
using UnityEngine;

namespace Core
{
    public class PlayerPrefsHandler
    {
        public void SaveShowInCurrentBuild(int showInCurrentBuild)
        {
            PlayerPrefs.SetInt("ShowInCurrentBuild", showInCurrentBuild);
        }

        public int GetShowInCurrentBuild()
        {
            return PlayerPrefs.GetInt("ShowInCurrentBuild");
        }

        public void SaveCountShowRateUs(int countShowRateUs)
        {
            PlayerPrefs.SetInt("CountShowRateUs",countShowRateUs);
        }

        public int GetCountShowRateUs()
        {
            return PlayerPrefs.GetInt("CountShowRateUs");
        }

        public void SaveBuildVersionRateUs(string buildVersionRateUs)
        {
            PlayerPrefs.SetString("BuildVersionRateUs",buildVersionRateUs);
        }

        public string GetBuildVersionRateUs()
        {
            return PlayerPrefs.GetString("BuildVersionRateUs");
        }

        public void SaveBlockDataShowRateUs(float blockDataShowRateUs)
        {
            PlayerPrefs.SetFloat("BlockDataShowRateUs",blockDataShowRateUs);
        }

        public float GetBlockDataShowRateUs()
        {
            return PlayerPrefs.GetFloat("BlockDataShowRateUs");
        }

        public void SaveBlockDataInYearRateUs(float blockDataInYearRateUs)
        {
            PlayerPrefs.SetFloat("BlockDataInYearRateUs",blockDataInYearRateUs);
        }

        public float GetBlockDataInYearRateUs()
        {
            return PlayerPrefs.GetFloat("BlockDataInYearRateUs");
        }

        /// <summary>
        /// Stored per PlayFab id, with -1 meaning no selection. It is written and flushed only when
        /// logged in; otherwise the call does nothing.
        /// </summary>
        public void SaveLastSelectedMatchType(MatchType? matchType)
        {
            if(PlayFabCtrl.IsLogged)
            {
                PlayerPrefs.SetInt("UserLastMatchType" + PlayFabCtrl.PlayFabId, matchType.HasValue ? (int)matchType : -1);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// The stored value is accepted only if it matches a member of SortedMatchTypes, so -1 or a
        /// stale number returns null, as does not being logged in.
        /// </summary>
        public MatchType? GetLastSelectedMatchType()
        {
            if (PlayFabCtrl.IsLogged)
            {
                int last = PlayerPrefs.GetInt("UserLastMatchType" + PlayFabCtrl.PlayFabId, -1);
                foreach (MatchType matchType in MatchTypeExtensions.SortedMatchTypes)
                {
                    if((int)matchType == last)
                    {
                        return matchType;
                    }
                }
            }

            return null;
        }
    }
}
