/*
 * Fills in a player name label: Initialize sets its text, tints it with the ally or enemy colour
 * and decides whether the label is visible.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Healthbars
{
    public class UIPlayerName : MonoBehaviour
    {
        [SerializeField]
        [UsedImplicitly]
        private Color allyColor = Color.blue;

        [SerializeField]
        [UsedImplicitly]
        private Color enemyColor = Color.red;

        [UsedImplicitly]
        [SerializeField]
        private Text playerNameLabel;

        /// <summary>
        /// The label is hidden whenever isShow is false, and also for the local player when isShow
        /// is true; text and colour are set in every case.
        /// </summary>
        public void Initialize(string playerName, bool isAlly, bool isLocalPlayer, bool isShow)
        {
            if (isShow == false)
            {
                playerNameLabel.gameObject.SetActive(isShow);
            }
            else
            {
                playerNameLabel.gameObject.SetActive(!isLocalPlayer);
            }

            playerNameLabel.text = playerName;
            playerNameLabel.color = isAlly ? allyColor : enemyColor;
        }
    }
}
