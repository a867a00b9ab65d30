/*
 * Moves the player image in the mini-game: a jump raises it and lets it sink back to its starting
 * height, and a game over drops it off the bottom. Jump sets a per-jump coefficient, Update lowers
 * that coefficient each frame while airborne, and the JumpPlayer coroutine moves the image by it
 * until it returns to the ground line. Controller events start the fall and put the player back at
 * its start position.
 */
using System.Collections;
using JetBrains.Annotations;
using UI.UGUI.HUD;
using UnityEngine;
using UnityEngine.UI;

namespace MiniGame
{
    [RequireComponent(typeof(RawImage))]
    public partial class MiniGamePlayer : MonoBehaviour
    {
        [SerializeField] private MiniGameController miniGameController;
        [SerializeField] private float gravity;
        [SerializeField] private float jumpSpeed;
        [SerializeField] private float gravityChangeSpeed;

        private float _playerYCoordinate;
        /// <summary>
        /// Height, in local units, at which the game-over fall stops.
        /// </summary>
        private float _minimalYPosition = -300;
        /// <summary>
        /// Signed vertical speed factor of the current jump; it starts at gravity and shrinks each
        /// frame, so the motion goes up, stops, then goes down.
        /// </summary>
        private float _gravityCoefficient;

        private Point _playerExtremePoints;
        private bool _isFalling;
        private bool _isJumped;

        private UIRawImageAnimation _animation;

        public float LeftExtremePoint => _playerExtremePoints.Left;
        public float RightExtremePoint => _playerExtremePoints.Right;

        public bool IsJumped => _isJumped;

        /// <summary>
        /// Нажатие кнопки над мини-игрой или пробела
        /// </summary>
        public void Jump()
        {
            // A new jump is ignored while one is in progress or while the player is falling after
            // game over.
            if (!_isJumped && !_isFalling)
            {
                _isJumped = true;
                // Restoring the coefficient here gives every jump the same initial upward speed.
                _gravityCoefficient = gravity;
                StartCoroutine(JumpPlayer());
            }
        }

        [UsedImplicitly]
        private void Awake()
        {
            var image = GetComponent<RawImage>();
            _animation = GetComponent<UIRawImageAnimation>();

            _playerExtremePoints.Left = image.transform.localPosition.x;
            // Horizontal span of the player, from its local x to x plus the texture width in
            // pixels, exposed through LeftExtremePoint and RightExtremePoint.
            _playerExtremePoints.Right = _playerExtremePoints.Left + image.texture.width;
            // Ground line that JumpPlayer snaps back to on landing.
            _playerYCoordinate = transform.localPosition.y;
            _playerStartPosition = transform.localPosition;

            _gravityCoefficient = gravity;
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            _animation.enabled = false;
        }

        [UsedImplicitly]
        private void Start()
        {
            miniGameController.OnGameOver += OnGameOver;
            miniGameController.OnResetGame += ResetPlayer;
            miniGameController.OnStartGame += ResetPlayer;
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            miniGameController.OnGameOver -= OnGameOver;
            miniGameController.OnResetGame -= ResetPlayer;
            miniGameController.OnStartGame -= ResetPlayer;
        }

        [UsedImplicitly]
        private void Update()
        {
            if (_isJumped)
            {
                // Scaled by frame time: with gravity 10 and gravityChangeSpeed 20 at 0.02 s per
                // frame, the coefficient loses 0.4 per frame, so the peak comes after 25 frames.
                _gravityCoefficient -= Time.deltaTime * gravityChangeSpeed;
            }

            if (Input.GetButtonDown("Jump"))
            {
                Jump();
            }
        }

        private IEnumerator JumpPlayer()
        {
            while (_isJumped)
            {
                // The step per frame is the coefficient times jumpSpeed and is not multiplied by
                // Time.deltaTime.
                transform.localPosition += Vector3.up * _gravityCoefficient * jumpSpeed;
                // Landing is detected once the position reaches or passes the ground line, and the
                // position is clamped to it so any overshoot does not leave the player below.
                if (transform.localPosition.y <= _playerYCoordinate)
                {
                    _newChoords = transform.localPosition;
                    _newChoords.y = _playerYCoordinate;
                    transform.localPosition = _newChoords;
                    _isJumped = false;
                    yield break;
                }

                yield return null;
            }
        }

        private void OnGameOver()
        {
            _isFalling = true;
            StartCoroutine(Falling());
        }

        private IEnumerator Falling()
        {
            // Stops once the player is at or below the minimal height, or when ResetPlayer clears
            // _isFalling.
            while (_isFalling && transform.localPosition.y > _minimalYPosition)
            {
                transform.localPosition += Vector3.down * gravity * jumpSpeed;
                yield return null;
            }
        }

        private void ResetPlayer()
        {
            // Clearing both flags ends any running jump or fall loop on its next frame and lets
            // Jump work again.
            _isJumped = false;
            _isFalling = false;
            _animation.enabled = true;
            StopCoroutine(Falling());
            transform.localPosition = _playerStartPosition;
        }
    }
}
