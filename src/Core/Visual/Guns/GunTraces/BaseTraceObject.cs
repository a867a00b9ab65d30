using Core.Factories;
using UnityEngine;

namespace Core.Visual.Guns.GunTraces
{
    /// <summary>
    /// Shared base for pooled trace visuals spawned by the trace controllers.
    /// </summary>
    public abstract class BaseTraceObject : SimpleVisualGameObject
    {
        /// <summary>
        /// Places the trace for a shot from startPos to endPos.
        /// </summary>
        public abstract void Initialize(Vector3 startPos, Vector3 endPos);
    }
}
