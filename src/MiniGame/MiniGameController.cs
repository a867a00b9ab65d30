/*
 * Runs a platform-jumping minigame as a state machine over MiniGameState, driving the static
 * PlatformsManager. StartGame starts the first platform and a coroutine that adds a point every
 * scoresChangeSeconds and accelerates the platforms at set score multiples. StartHole is given to
 * PlatformsManager as a callback and switches the game to HoleMoved. In HoleMoved, Update times
 * the gap until the next platform starts. In both HoleMoved and PlatformMoved, the game ends as
 * soon as the player is not above a platform. The OnStartGame, OnGameOver and OnResetGame events
 * report these transitions.
 */
using Assets.Scripts.UI.Extensions;
using JetBrains.Annotations;
using UnityEngine;
using System.Collections;
using System;

namespace MiniGame
{
    public class MiniGameController : MonoBehaviour
    {
        [Tooltip("Значение регулирует расстояние между платформами")]
        [SerializeField]
        [Range(0f, 1f)]
        private float maxHoleProgress = 0.4f;

        [Tooltip("Через какое количество очков платформы ускоряются")]
        [SerializeField]
        private int accelerationChangeWithScores;

        [Tooltip("Время начисления следующего очка")]
        [SerializeField]
        private float scoresChangeSeconds = 0.3f;

        public event Action OnStartGame;
        public event Action OnGameOver;
        public event Action OnResetGame;

        /// <summary>
        /// Counts seconds in the hole phase from Time.deltaTime; with the default maxHoleProgress
        /// of 0.4, the next platform starts 0.4 s after StartHole.
        /// </summary>
        private float _currentHoleProgress;
        private MiniGameState _state;

        /// <summary>
        /// Kept so that GameOver can stop this particular coroutine instance.
        /// </summary>
        private IEnumerator _scorePointsCounter;

        private int _scores;

        public int Scores => _scores;

        public void StartGame()
        {
            PlatformsManager.StopAllPlatfoms();
            PlatformsManager.StartFirstPlatform();
            _state = MiniGameState.PlatformMoved;
            OnStartGame.SafeInvoke();
            
            _scorePointsCounter = ScorePointsCounter();
            StartCoroutine(_scorePointsCounter);
        }

        public void ResetGame()
        {
            ResetGameState();
            StartGame();
        }

        [UsedImplicitly]
        private void Start()
        {
            // StartHole is the only place that sets HoleMoved, so the hole phase begins only
            // through this callback.
            PlatformsManager.InitializePlatforms(StartHole);
            ResetGameState();
        }

        [UsedImplicitly]
        private void Update()
        {
            switch (_state)
            {
                case MiniGameState.HoleMoved:
                    CheckHoleEnd();
                    CheckFinishGame();
                    break;
                case MiniGameState.PlatformMoved:
                // Any unlisted state is handled like PlatformMoved and only checks whether the
                // player has fallen.
                default:
                    CheckFinishGame();
                    break;
                case MiniGameState.GameOver:
                    return;
            }
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            ResetGameState();
        }

        [UsedImplicitly]
        private void OnDisable()
        {
            ResetGameState();
            // Setting GameOver after the reset keeps Update and StartHole idle until StartGame
            // runs again.
            _state = MiniGameState.GameOver;
        }

        private void ResetGameState()
        {
            PlatformsManager.StopAllPlatfoms();
            PlatformsManager.ResetAllPlatforms();
            _scores = 0;
            _currentHoleProgress = 0f;
            OnResetGame.SafeInvoke();
        }

        private void GameOver()
        {
            PlatformsManager.StopAllPlatfoms();
            _state = MiniGameState.GameOver;
            if(_scorePointsCounter != null)
            {
                StopCoroutine(_scorePointsCounter);
            }
            OnGameOver.SafeInvoke();
        }

        private void CheckHoleEnd()
        {
            _currentHoleProgress += Time.deltaTime;

            if (_currentHoleProgress >= maxHoleProgress)
            {
                _currentHoleProgress = 0f;
                StartPlatform();
            }
        }

        private void StartHole()
        {
            // Ignoring the call while the game is over or already in the hole phase keeps repeated
            // callbacks from restarting the hole timer.
            if (_state == MiniGameState.GameOver || _state == MiniGameState.HoleMoved)
            {
                return;
            }

            _currentHoleProgress = 0f;
            _state = MiniGameState.HoleMoved;
        }

        private void StartPlatform()
        {
            PlatformsManager.StartNextPlatform();
            _state = MiniGameState.PlatformMoved;
        }

        private void CheckFinishGame()
        {
            if(PlatformsManager.IsPlayerAbovePlatform())
            {
                return;
            }

            GameOver();
        }

        private IEnumerator ScorePointsCounter()
        {
            while(_state != MiniGameState.GameOver)
            {
                // The first point is added immediately at start, before any wait, and the loop
                // condition is checked only after each wait.
                _scores++;

                // accelerationChangeWithScores must be non-zero, because the modulo throws
                // DivideByZeroException on zero. With a value of 10, the platforms accelerate at
                // 10, 20 and 30 points.
                if(_scores % accelerationChangeWithScores == 0)
                {
                    PlatformsManager.AcceleratePlatforms();
                }

                yield return new WaitForSeconds(scoresChangeSeconds);
            }
        }
    }
}
