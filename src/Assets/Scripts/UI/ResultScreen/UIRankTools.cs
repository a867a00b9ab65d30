/*
 * Converts rank values into numbers and display strings. A full rank number packs a zero-based
 * rank and the stars earned in it as rank * 1000 + progress; ValidateRank clamps it, and the From
 * methods split it. The Deserialize methods instead read a packed leaderboard stat value. The
 * string methods turn a zero-based rank into localized text, with MAX_RANK as the top tier, which
 * has no number.
 */
using Calculation;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;

namespace Assets.Scripts.UI.ResultScreen
{
    public static class UIRankTools
    {
        public const int MAX_RANK = 25;

        /// <summary>
        /// The zero-based index is the stat divided by 10,000,000 and is shown 1-based, or as "L"
        /// at MAX_RANK and above. For example, 32,001,500 gives index 3 and "4".
        /// </summary>
        public static string DeserializeRank(int value)
        {
            var rankIndex = value / 10000000;

            if (rankIndex >= MAX_RANK)
            {
                return "L";
            }
            else
            {
                ++rankIndex;

                return rankIndex.ToString();
            }
        }

        public static string DeserializeWinRatio(int value)
        {
            // Takes the part below 10,000,000 as ten-thousandths, so 123,456 gives "12.3456%". The
            // # format drops the leading zero, so 5,000 gives ".5000%".
            var ratio = (float) (value % 10000000) / 10000;

            return ratio.ToString("###.0000") + "%";
        }

        /// <summary>
        /// A zero stat gives PlayFabUserInfoCtrl.INITIAL_MMR; otherwise the MMR is the part below
        /// 1,000,000, so 32,001,500 gives 1500.
        /// </summary>
        public static string DeserializeMMR(int value)
        {
            if (value == 0)
            {
                return PlayFabUserInfoCtrl.INITIAL_MMR.ToString();
            }

            return (value % 1000000).ToString();
        }

        /// <summary>
        /// Short mode gives the 1-based number or "L". Long mode gives the localized rank label
        /// plus that number, or the legendary label at MAX_RANK.
        /// </summary>
        public static string RankToString(int rankFullNumber, bool shortMode = false)
        {
            rankFullNumber = ValidateRank(rankFullNumber);

            var rank = RankFromFullRankValue(rankFullNumber);

            if (shortMode)
            {
                if (rank >= MAX_RANK)
                {
                    return "L";
                }

                return (rank + 1).ToString();
            }
            else
            {
                if (rank >= MAX_RANK)
                {
                    return Localization.Get("statistics_screen_legendary_rank_label");
                }

                return Localization.Get("statistics_screen_rank_label") + " " + (rank + 1).ToString();
            }
        }

        /// <summary>
        /// Clamps the rank to 0..MAX_RANK and the progress to 0..the rank's star count. For
        /// example, 30000 becomes 25000, -5 becomes 0, and 7042 becomes 7003 if rank 7 has 3 stars.
        /// </summary>
        public static int ValidateRank(int rankFullNumber)
        {
            var rank = Mathf.Clamp(rankFullNumber / 1000, 0, MAX_RANK);
            var rankProgress = Mathf.Clamp(rankFullNumber % 1000, 0, PlayerRankCalculator.GetStarsForRank(rank));

            return rank * 1000 + rankProgress;
        }

        public static int RankFromFullRankValue(int rankFullNumber)
        {
            return rankFullNumber / 1000;
        }

        public static int RankProgressFromFullRankValue(int rankFullNumber)
        {
            return rankFullNumber % 1000;
        }

        /// <summary>
        /// Gives the rank's place inside its block of five. Rank 7 gives (7 + 1) % 5 = 3, and rank
        /// 9 gives 0, which becomes 5, so results run 1 to 5, or -1 at MAX_RANK and above.
        /// </summary>
        public static int RankTierProgressFromFullRankValue(int rankFullNumber)
        {
            var rank = RankFromFullRankValue(rankFullNumber);

            if (rank >= MAX_RANK)
            {
                return -1;
            }

            var rankTierProgress = (rank + 1) % 5;

            if (rankTierProgress == 0)
            {
                return 5;
            }
            else
            {
                return rankTierProgress;
            }
        }

        /// <summary>
        /// Each tier label covers five zero-based ranks (0-4, 5-9, up to 20-24), and MAX_RANK and
        /// above use the legendary label. With withLevel, the 1-based number goes in front below
        /// MAX_RANK, so rank 12 gives "13 " plus the captain label.
        /// </summary>
        public static string RankFullStringRepresentation(int rank, bool withLevel = true)
        {
            var rankLevel = (rank + 1).ToString() + " ";

            string rankTypeName;

            if (rank >= MAX_RANK)
            {
                rankTypeName = Localization.Get("rank_legendary general_label");
            }
            else if (rank >= 20)
            {
                rankTypeName = Localization.Get("rank_colonel_label");
            }
            else if (rank >= 15)
            {
                rankTypeName = Localization.Get("rank_major_label");
            }
            else if (rank >= 10)
            {
                rankTypeName = Localization.Get("rank_captain_label");
            }
            else if (rank >= 5)
            {
                rankTypeName = Localization.Get("rank_lieutenant_label");
            }
            else
            {
                rankTypeName = Localization.Get("rank_sergeant_label");
            }

            if (withLevel)
            {
                if (rank < MAX_RANK)
                {
                    return rankLevel + rankTypeName;
                }
                else
                {
                    return rankTypeName;
                }
            }

            return rankTypeName;
        }
    }
}
