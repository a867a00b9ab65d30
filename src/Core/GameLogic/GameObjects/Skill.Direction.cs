using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    public partial class Skill<TConfig>
    {
        /// <summary>
        /// A direction forced on the skill (see ForceSetDirection); zero when none is.
        /// </summary>
        private Vector3 destinationDirection;
    }
}
