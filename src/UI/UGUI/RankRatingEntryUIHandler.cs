/*
 * Fills one leaderboard row from a PlayFab leaderboard entry by decoding the packed integer stat
 * value into rank and rating text. Load sets the texts, tints the signed-in player's row and can
 * show an up or down arrow when a previous position is given. The static decoders work on the raw
 * stat value alone, so they can be used without a row.
 */
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
	public class RankRatingEntryUIHandler : MonoBehaviour
	{
        public Text nameLabel;
        public Text positionLabel;
        public Text rankLabel;
        public Text winRatioLabel;
        public Color localPlayerColor;

        public Text positionChangeLabel;
        public GameObject positiveChangeSprite;
        public GameObject negativeChangeSprite;

        /// <summary>
        /// Rank is held in the digits from ten million up: 123456789 / 10000000 = 12, shown as
        /// "13". Values from 250000000 up (rank 25 or more) show "L".
        /// </summary>
        public static string DeserializeRank(int value)
        {
            int rank = value / 10000000;
            if (rank >= 25)
            {
                return "L";
            }
            return (rank + 1).ToString();
        }

        /// <summary>
        /// Keeps the low seven digits and scales them down by 10000: 123456789 % 10000000 =
        /// 3456789, shown as "345.6789%".
        /// </summary>
        public static string DeserializeWinRatio(int value)
        {
            int number = value % 10000000;
            return (number / 10000f).ToString("###.0000") + "%";
        }

        /// <summary>
        /// A stat of zero means no rating yet and shows the initial MMR. Otherwise the low six
        /// digits are the rating, so 123456789 gives 456789.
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
        /// possitionCorrector is added to the zero-based PlayFab position before display. An
        /// oldPosition of -1, the default, suppresses the change arrow.
        /// </summary>
        public void Load(PlayerLeaderboardEntry entry, int oldPosition = -1, int possitionCorrector = 0)
        {
            int position = entry.Position + possitionCorrector;

            // Both arrows are hidden first, so a row shows an arrow only when the comparison below
            // picks one.
            if (positiveChangeSprite != null)
            {
                positiveChangeSprite.SetActive(false);
            }
            if (negativeChangeSprite != null)
            {
                negativeChangeSprite.SetActive(false);
            }

            if (nameLabel != null)
            {
                nameLabel.text = entry.DisplayName;
            }

            if (positionLabel != null)
            {
                // Positions are zero-based, so position 0 is shown as 1.
                positionLabel.text = (position + 1).ToString();
            }
            // Prefixing the position padded to fifteen digits makes name order match numeric
            // order, so position 9 sorts before 10.
            gameObject.name = position.ToString("000000000000000") + gameObject.name;

            if (rankLabel != null)
            {
                rankLabel.text = DeserializeRank(entry.StatValue);
            }
            if (winRatioLabel != null)
            {
                winRatioLabel.text = DeserializeMMR(entry.StatValue);
            }

            // Only the signed-in player's row is tinted and can show a movement arrow.
            if (entry.PlayFabId == SolleTia.BackEnd.PlayFabCtrl.PlayFabId)
            {
                if (nameLabel != null)
                {
                    nameLabel.color = localPlayerColor;
                }
                if (positionLabel != null)
                {
                    positionLabel.color = localPlayerColor;
                }
                if (rankLabel != null)
                {
                    rankLabel.color = localPlayerColor;
                }
                if (winRatioLabel != null)
                {
                    winRatioLabel.color = localPlayerColor;
                }

                if (oldPosition >= 0)
                {
                    // A smaller position number is a higher place, so moving from 5 to 3 shows the
                    // positive arrow. An unchanged position shows no arrow.
                    if (oldPosition > position && positiveChangeSprite != null)
                    {
                        positiveChangeSprite.SetActive(true);
                    }
                    else if (oldPosition < position && negativeChangeSprite != null)
                    {
                        negativeChangeSprite.SetActive(true);
                    }
                }
            }
        }
	}
}
