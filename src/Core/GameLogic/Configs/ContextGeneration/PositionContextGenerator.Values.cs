/*
 * Holds the single fixed position that the position context generator stores.
 */
using UnityEngine;

namespace Core.GameLogic.Configs.ContextGeneration
{
    public partial class PositionContextGenerator
    {
        [SerializeField]
        private Vector3 position;
    }
}
