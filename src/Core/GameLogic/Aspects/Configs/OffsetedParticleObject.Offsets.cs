/*
 * Extra position and rotation offsets set per OffsetedParticleObject asset.
 */
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    public partial class OffsetedParticleObject
    {
        public Vector3 CustomPositionOffset;
        public Vector3 CustomRotationOffset;
    }
}
