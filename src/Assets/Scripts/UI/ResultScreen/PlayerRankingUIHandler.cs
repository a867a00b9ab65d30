/*
 * Serialized colours, texts and up/down arrow objects for showing a player's leaderboard position
 * change. InitializeWithEntryData takes a PlayFab leaderboard entry, the old position, a win flag
 * and a position corrector, and reads the entry's Position into a local.
 */
using UnityEngine;
using UnityEngine.UI;
using PlayFab.ClientModels;

namespace Assets.Scripts.UI.ResultScreen
{
    public class PlayerRankingUIHandler : MonoBehaviour
    {
        [Header("Settings"), SerializeField]
        protected Color playerNewRankingColor;
        [SerializeField]
        protected Color playerOldRankingColor;

        [Header("UI elements"), SerializeField]
        protected Text upRankingPositionText;
        [SerializeField]
        protected Text downRankingPositionText;
        [SerializeField]
        protected GameObject rankUpArrowImage;
        [SerializeField]
        protected GameObject rankDownArrowImage;

        public void InitializeWithEntryData(PlayerLeaderboardEntry entry, int oldPosition, bool isWon, int possitionCorrector = 0)
        {
            int up = entry.Position;
        }
    }
}
