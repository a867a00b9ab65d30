using Core.GameLogic.Behaviours;
using UnityEngine;

namespace Core.Visual.Particles
{
    /// <summary>
    /// A beam effect from the muzzle (its own transform) to a target point, shown while the gun
    /// fires.
    /// </summary>
    public interface ILineMuzzleFlash : IHasTransform
    {
        bool Show { get; set; }

        /// <summary>
        /// Where the beam ends; with moveInstant the end jumps there instead of following.
        /// </summary>
        void SetTargetPoint(Vector3 point, bool moveInstant = false);
    }
}
