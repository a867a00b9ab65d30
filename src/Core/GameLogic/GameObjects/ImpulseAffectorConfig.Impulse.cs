/*
 * Adds an extra impulse vector, kept by Unity serialization, to the impulse affector's settings.
 */
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    public partial class ImpulseAffectorConfig
    {
        [SerializeField]
        public Vector3 AdditionalImpulse;
    }
}
