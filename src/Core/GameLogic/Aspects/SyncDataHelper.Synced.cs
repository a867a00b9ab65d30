namespace Core.GameLogic.Aspects
{
    using UnityEngine;

    public partial class SyncDataHelper
    {
        /// <summary>
        /// The last unpacked position and velocity, in world units.
        /// </summary>
        [SerializeField] private Vector3 networkSyncedPosition;
        [SerializeField] private Vector3 networkSyncedVelocity;
    }
}
