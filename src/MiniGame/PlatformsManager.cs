using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace MiniGame
{
    /// <summary>
    /// Makes the mini game's platforms and runs them for the controller, which reaches it through
    /// static calls; the one instance in the mini game holds the settings. The platforms' pivot is
    /// their right edge, and they are as wide as the space between the walls.
    /// </summary>
    public class PlatformsManager : MonoBehaviour
    {
        [SerializeField] private MovingPlatform platformPrefab;
        [SerializeField] private int platformsCount = 3;
        [SerializeField] private Transform platformsParent;
        [SerializeField] private Transform leftWall;
        [SerializeField] private Transform rightWall;
        [SerializeField] private float platformSpeed = 200f;
        [SerializeField] private float platformAcceleration = 20f;
        [SerializeField] private MiniGamePlayer player;

        private static PlatformsManager _instance;
        private static readonly List<MovingPlatform> _platforms = new List<MovingPlatform>();

        /// <summary>
        /// onPlatformShowed is called each time a platform has come fully into view.
        /// </summary>
        public static void InitializePlatforms(Action onPlatformShowed)
        {
            var parent = _instance.platformsParent;
            var leftWallCoord = parent.InverseTransformPoint(_instance.leftWall.position).x;
            var rightWallCoord = parent.InverseTransformPoint(_instance.rightWall.position).x;

            for (var i = 0; i < _instance.platformsCount; i++)
            {
                var platform = Instantiate(_instance.platformPrefab);
                platform.InitializePlatform(parent, leftWallCoord, rightWallCoord,
                    rightWallCoord - leftWallCoord, _instance.platformSpeed);
                platform.OnAllPlatformShowed += onPlatformShowed;
                _platforms.Add(platform);
            }
        }

        /// <summary>
        /// The first platform starts under the player; the others wait beyond the right wall.
        /// </summary>
        public static void ResetAllPlatforms()
        {
            for (var i = 0; i < _platforms.Count; i++)
            {
                _platforms[i].ResetPlatform(i == 0);
                _platforms[i].ResetPlatformSpeed();
            }
        }

        public static void StopAllPlatfoms()
        {
            foreach (var platform in _platforms)
            {
                platform.StopMove();
            }
        }

        public static void StartFirstPlatform()
        {
            _platforms[0].StartMove();
        }

        /// <summary>
        /// Takes a platform that is not moving, puts it beyond the right wall and starts it.
        /// </summary>
        public static void StartNextPlatform()
        {
            foreach (var platform in _platforms)
            {
                if (!platform.IsMoved())
                {
                    platform.ResetPlatform(false);
                    platform.StartMove();
                    return;
                }
            }
        }

        public static void AcceleratePlatforms()
        {
            foreach (var platform in _platforms)
            {
                platform.Accelerate(_instance.platformAcceleration);
            }
        }

        /// <summary>
        /// A jumping player counts as above a platform; otherwise some platform must overlap the
        /// player along x.
        /// </summary>
        public static bool IsPlayerAbovePlatform()
        {
            var miniGamePlayer = _instance.player;
            if (miniGamePlayer.IsJumped)
            {
                return true;
            }

            foreach (var platform in _platforms)
            {
                if (platform.LeftExtremePoint < miniGamePlayer.RightExtremePoint
                    && platform.RightExtremePoint > miniGamePlayer.LeftExtremePoint)
                {
                    return true;
                }
            }

            return false;
        }

        [UsedImplicitly]
        private void Awake()
        {
            _instance = this;
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
                _platforms.Clear();
            }
        }
    }
}
