using UnityEngine;

namespace Assets.Scripts.UI.Common
{
    public partial class UIDynamicPart
    {
#pragma warning disable 649
        /// <summary>
        /// Anchored position given to the instantiated part when ChangePrefabPosition is set.
        /// </summary>
        [SerializeField]
        private Vector3 prefabPosition;
#pragma warning restore 649
    }
}
