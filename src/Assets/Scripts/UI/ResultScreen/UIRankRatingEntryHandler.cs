/*
 * Fills one leaderboard row from a PlayFab leaderboard entry. When the entry is the local
 * player's, it tints the labels and shows an arrow for a move up or down. Each label and arrow
 * object is optional, and unassigned ones are skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using PlayFab.ClientModels;
using SolleTia.BackEnd;

namespace Assets.Scripts.UI.ResultScreen
{
    public class UIRankRatingEntryHandler : MonoBehaviour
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
        /// oldPosition is the earlier zero-based position, and any negative value means there is
        /// none; possitionCorrector shifts the entry's position before it is shown and compared.
        /// </summary>
        public void Load(PlayerLeaderboardEntry entry, int oldPosition = -1, int possitionCorrector = 0)
        {
            var position = entry.Position + possitionCorrector;

            // Both arrows are hidden first, so a reloaded row never keeps an arrow from an earlier
            // load.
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
            // Zero-padding the position to 15 digits makes string order of object names follow
            // numeric order for non-negative positions.
            name = position.ToString("000000000000000") + name;

            if (rankLabel != null)
            {
                rankLabel.text = UIRankTools.DeserializeRank(entry.StatValue);
            }

            if (winRatioLabel != null)
            {
                // winRatioLabel receives the DeserializeMMR result for the same stat value.
                winRatioLabel.text = UIRankTools.DeserializeMMR(entry.StatValue);
            }

            if (entry.PlayFabId == PlayFabCtrl.PlayFabId)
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
                    // A smaller position is higher on the board, so old 10 and new 7 show the
                    // positive arrow; equal positions show neither arrow.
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
