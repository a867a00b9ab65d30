using System.Linq;
using Core.CohortsSettings;
using UnityEngine;

namespace Core
{
    /// <summary>
    /// The cohorts that matchmaking sorts players into by level and rank; a cohort's index is what
    /// the match servers are tagged with.
    /// </summary>
    [CreateAssetMenu(fileName = "CohortsConfig", menuName = "Configs/CohortsConfig")]
    public class CohortsConfig : ScriptableObject
    {
        [SerializeField] public Cohort[] Cohorts = new Cohort[0];

        /// <summary>The first cohort whose level and rank ranges both hold the player's; null when none does.</summary>
        public Cohort GetCohortBuyLevelAndRank(int level, int rank)
        {
            return Cohorts.FirstOrDefault(cohort => level >= cohort.MinLevel && level <= cohort.MaxLevel &&
                                                    rank >= cohort.MinRank && rank <= cohort.MaxRank);
        }

        public int GetCohortIndex(Cohort cohort)
        {
            return System.Array.IndexOf(Cohorts, cohort);
        }
    }
}
