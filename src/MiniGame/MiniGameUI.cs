/*
 * Shows and hides the mini-game buttons and texts in response to the controller's start, game-over
 * and reset events, and mirrors the controller's score into a text field. The score is polled each
 * frame rather than pushed by an event.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace MiniGame
{
    public class MiniGameUI : MonoBehaviour // Mini game UI

    {
        [SerializeField] private MiniGameController miniGameController;

        [SerializeField] private GameObject playButton;
        [SerializeField] private GameObject resetButton;
        [SerializeField] private GameObject jumpButton;
        [SerializeField] private Text scorePointsText;
        [SerializeField] private Text gameOverText;

        /// <summary>
        /// Last score written to the text; it is compared with the controller's score so the text
        /// is rebuilt only when the value changes.
        /// </summary>
        private int scores = 0;

        private const string ZeroPoints = "0";

        #region Methods

        [UsedImplicitly]
        private void Awake()
        {
            // Initial screen: score zero, with the reset, jump and game-over elements hidden; the
            // play button keeps its scene state.
            scorePointsText.text = ZeroPoints;
            resetButton.gameObject.SetActive(false);
            jumpButton.gameObject.SetActive(false);
            gameOverText.gameObject.SetActive(false);

            // Subscribing in Awake and unsubscribing in OnDestroy pairs the handlers for the whole
            // life of the object.
            miniGameController.OnStartGame += OnStartGame;
            miniGameController.OnGameOver += OnGameOver;
            miniGameController.OnResetGame += OnResetGame;
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            miniGameController.OnStartGame -= OnStartGame;
            miniGameController.OnGameOver -= OnGameOver;
            miniGameController.OnResetGame -= OnResetGame;
        }

        [UsedImplicitly]
        private void Update()
        {
            if (scores != miniGameController.Scores)
            {
                scores = miniGameController.Scores;
                scorePointsText.text = scores.ToString();
            }
        }

        private void OnStartGame()
        {
            playButton.gameObject.SetActive(false);
            resetButton.gameObject.SetActive(false);
            gameOverText.gameObject.SetActive(false);
            jumpButton.gameObject.SetActive(true);
            scorePointsText.text = ZeroPoints;
        }

        private void OnGameOver()
        {
            gameOverText.gameObject.SetActive(true);
            resetButton.gameObject.SetActive(true);
            jumpButton.gameObject.SetActive(false);

            // Clearing the cache makes the next Update rewrite the text if the controller still
            // reports a nonzero score.
            scores = 0;
        }

        private void OnResetGame()
        {
            playButton.gameObject.SetActive(true);
            resetButton.gameObject.SetActive(false);
            gameOverText.gameObject.SetActive(false);
            jumpButton.gameObject.SetActive(false);
            // Text and cache both go back to zero, so they agree until the controller's score
            // changes.
            scorePointsText.text = ZeroPoints;
            scores = 0;
        }

        #endregion
    }
}
