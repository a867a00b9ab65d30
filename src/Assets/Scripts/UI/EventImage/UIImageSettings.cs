/*
 * Groups serializable Unity inspector settings for event images: the prefab array, movement
 * offsets, spawn timing, speed values and a rotation flag.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Scripts.UI.EventImage
{
    [System.Serializable]
    public class UIImageSettings
    {
        [UsedImplicitly]
        public UIEventImage[] imagePrefabs;

        [Header("Moving parameters")]
        public Vector2 offsetVectorCoefficient;

        /// <summary>
        /// Range attributes bound these values only when they are edited in the Unity inspector.
        /// </summary>
        [Range(1, 50)]
        public float startRadiusOffset = 20.0f;

        [Range(0.04f, 1.0f)]
        public float spawnTimeOffset = 0.15f;

        public float minSpeed;
        public float maxSpeed;
        public float speedIncreaseStep;
        public float speedIncreaseCoefficient;
        [Range(0, 1)]
        public float speedStartIncreasePercant = 0.2f;
        public bool isNeedToRotate = true;
    }
}
