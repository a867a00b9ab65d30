/*
 * Looks up a local offset for a unit's object config and turns it into a world point along an aim
 * direction. Both CalculateOffcet overloads get the offset from GetOffcet, rotate it by
 * Quaternion.LookRotation(direction), and add it either to a given position or to the unit's own
 * position.
 */
using Core.GameLogic.GameObjects;
using JetBrains.Annotations;
using UnityEngine;
using System.Linq;

namespace Core.GameLogic.Aspects.Configs.TargetingSystem
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "PersonalOffsetConfig", menuName = "Configs/GunsConfigs/PersonalOffsetConfig",
        order = 1)]
    public partial class PersonalOffsetConfig : UnionConfig
    {
        public Vector3 CalculateOffcet(IGameObject unit, Vector3 position, Vector3 direction)
        {
            // Example: an offset of (0,0,1) with direction (1,0,0) becomes (1,0,0) before position
            // is added.
            return position + Quaternion.LookRotation(direction) * GetOffcet(unit);
        }

        public Vector3 CalculateOffcet(IGameObject unit, Vector3 direction)
        {
            // Unlike the GetOffcet path, this reads unit.Position directly, so unit must be
            // non-null here.
            return unit.Position + Quaternion.LookRotation(direction) * GetOffcet(unit);
        }

        public Vector3 GetOffcet(IGameObject unit)
        {
            // A null unit becomes a null config, which returns DefaultOffset.
            return GetOffcet(unit != null ? unit.GameObjectConfig : null);
        }

        public Vector3 GetOffcet(GameObjectConfig objectConfig)
        {
            if (objectConfig == null)
                return DefaultOffset;

            // The first matching entry wins if a config appears in several entries, and entries
            // with null ObjectConfigs are skipped.
            foreach (var offcet in ObjectOffsets)
            {
                if (offcet.ObjectConfigs != null && offcet.ObjectConfigs.Contains(objectConfig))
                {
                    return offcet.Offset;
                }
            }

            return DefaultOffset;
        }
    }
}
