using UnityEngine;

namespace Assets.Scripts.UI.EventText
{
    public partial class UIEventText
    {
        /// <summary>
        /// World point the text is anchored to, set by Show.
        /// </summary>
        private Vector3 scenePosition;
    }
}
