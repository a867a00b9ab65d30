using UnityEngine;

namespace Core.GameLogic.InGameMessages
{
    public partial class MissMessage
    {
        /// <summary>
        /// Where the miss happened; used while there is no live target.
        /// </summary>
        private Vector3 position;
    }
}
