using Core.Factories;
using UnityEngine;

namespace Core.Visual.Guns.GunTraces
{
    /// <summary>
    /// Shared base for pooled trace visuals spawned by the trace controllers.
    /// </summary>
    public abstract class BaseTraceObject : SimpleVisualGameObject
    {
        
    }
}
