using UnityEngine;

namespace Core.Visual.Guns.GunMuzzleFlash
{
    public partial class HealGunParticleHelper
    {
        /// <summary>
        /// How the beam's middle point is placed: anywhere around the beam, at a fixed height
        /// above it, or exactly halfway.
        /// </summary>
        public enum ModesOfRendering
        {
            AllRandom,
            FixedHeight,
            WithoutRandom
        }

        /// <summary>
        /// Curve points handed to the line renderers, sized in Awake.
        /// </summary>
        private Vector3[] points;

        private Vector3 _targetEndPos;
        private Vector3 _targetMidlePos;
        private Vector3 endVelocity;
        private Vector3 midleVelocity;
    }
}
