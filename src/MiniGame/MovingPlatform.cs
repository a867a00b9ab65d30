/*
 * Scrolls one platform image leftwards between two wall coordinates and keeps a running copy of
 * its left and right edges. InitializePlatform sets it up, ResetPlatform positions it and
 * StartMove starts it; Update then drives a state machine. Started moves it until its position
 * passes the right wall, AllShowed raises OnAllPlatformShowed once, Moved keeps scrolling, and
 * passing the left wall switches to Stopped and raises OnPlatformStopped. Accelerate raises the
 * speed and ResetPlatformSpeed restores it.
 */
using System;
using Assets.Scripts.UI.Extensions;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace MiniGame
{
    [RequireComponent(typeof(Image))]
    public class MovingPlatform : MonoBehaviour
    {
        public event Action OnAllPlatformShowed;
        public event Action OnPlatformStopped;

        /// <summary>
        /// Width in local units, used both for the image size and for the span between the edges.
        /// </summary>
        private float realWidth;

        private float platformStartSpeed;
        private float platformCurrentSpeed;
        private float leftExtremeCoordinate;
        private float rightExtremeCoordinate;

        private PlatformState _state;
        private Image _sprite;

        /// <summary>
        /// Edges kept in step with movement: Right starts at the platform's x and Left at x minus
        /// realWidth.
        /// </summary>
        [SerializeField] private Point _platformExtremePoints;

        public float LeftExtremePoint => _platformExtremePoints.Left;
        public float RightExtremePoint => _platformExtremePoints.Right;

        public bool IsMoved()
        {
            // Any state other than Stopped counts as moving, including AllShowed, where no step is
            // taken that frame.
            return !(_state == PlatformState.Stopped);
        }

        /// <summary>
        /// Uses _sprite, which Awake fills, so this must run after Awake; it leaves the platform
        /// stopped.
        /// </summary>
        public void InitializePlatform(Transform parent,
            float leftWallCoord,
            float rightWallCoord,
            float realWidth,
            float platformSpeed)
        {
            transform.parent = parent;
            leftExtremeCoordinate = leftWallCoord;
            rightExtremeCoordinate = rightWallCoord;

            // The starting speed is kept so ResetPlatformSpeed can undo every Accelerate call.
            platformStartSpeed = platformCurrentSpeed = platformSpeed;
            this.realWidth = realWidth;

            _sprite.rectTransform.sizeDelta
                = new Vector2(realWidth, _sprite.rectTransform.sizeDelta.y);

            _state = PlatformState.Stopped;
        }

        public void ResetPlatform(bool isStartingPlatform)
        {
            _state = PlatformState.Stopped;
            transform.localPosition = Vector3.zero;
            // Every platform restarts at (0, 50) in its parent. A non-starting one is shifted
            // right by its own width, so its Left edge lands on the starting platform's Right edge
            // at x 0.
            transform.localPosition += Vector3.up * 50;
            transform.localScale = Vector3.one;

            if (!isStartingPlatform)
            {
                transform.localPosition += Vector3.right * realWidth;
            }

            // Edges must be recomputed after the position changes, because movement only shifts
            // them by deltas.
            InitializeExtremePoints();
        }

        public void ResetPlatformSpeed()
        {
            platformCurrentSpeed = platformStartSpeed;
        }

        public void StartMove()
        {
            _state = PlatformState.Started;
        }

        public void StopMove()
        {
            _state = PlatformState.Stopped;
        }

        public void Accelerate(float value)
        {
            platformCurrentSpeed += value;
        }

        [UsedImplicitly]
        private void Awake()
        {
            _sprite = GetComponent<Image>();
            _state = PlatformState.Stopped;
        }

        [UsedImplicitly]
        private void Update()
        {
            switch (_state)
            {
                case PlatformState.Started:
                    MovePlatform();
                    break;
                case PlatformState.AllShowed:
                    // This state lasts a single frame: the event fires once, and the state moves
                    // on to Moved without a step that frame.
                    OnAllPlatformShowed.SafeInvoke();
                    _state = PlatformState.Moved;
                    break;
                case PlatformState.Moved:
                    MoveNext();
                    break;
                case PlatformState.Stopped:
                    break;
            }
        }

        [UsedImplicitly]
        private void OnDisable()
        {
            // Disabling halts movement; re-enabling does not restart it without another StartMove.
            _state = PlatformState.Stopped;
        }

        private void MovePlatform()
        {
            // Once the position passes the right wall the platform is marked AllShowed, but it
            // still moves this frame.
            if (transform.localPosition.x < rightExtremeCoordinate)
            {
                _state = PlatformState.AllShowed;
            }

            MoveNext();
        }

        private void MoveNext()
        {
            // The stop is raised before the step, so the platform still moves once more after
            // passing the left wall.
            if (transform.localPosition.x < leftExtremeCoordinate)
            {
                _state = PlatformState.Stopped;
                OnPlatformStopped.SafeInvoke();
            }

            // Distance for this frame: speed 200 at 0.02 s gives 4 units to the left, and the
            // edges are shifted by the same amount.
            var newPosition = platformCurrentSpeed * Time.deltaTime;
            transform.localPosition += Vector3.left * newPosition;
            ChangeExtremePointsPositions(newPosition);
        }

        private void InitializeExtremePoints()
        {
            _platformExtremePoints.Right = transform.localPosition.x;
            _platformExtremePoints.Left = _platformExtremePoints.Right - realWidth;
        }

        private void ChangeExtremePointsPositions(float x)
        {
            _platformExtremePoints.Left -= x;
            _platformExtremePoints.Right -= x;
        }
    }
}
