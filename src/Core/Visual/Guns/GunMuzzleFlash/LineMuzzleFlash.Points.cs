using UnityEngine;

namespace Core.Visual.Guns.GunMuzzleFlash
{
    public partial class LineMuzzleFlash
    {
        /// <summary>
        /// Line points handed to the line renderer, sized in Awake.
        /// </summary>
        private Vector3[] positions;

        private Vector3 targetEndPos;
    }
}
