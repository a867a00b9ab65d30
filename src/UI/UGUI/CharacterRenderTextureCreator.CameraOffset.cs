namespace UI.UGUI
{
    using UnityEngine;

    public partial class CharacterRenderTextureCreator
    {
        /// <summary>
        /// Offset of the last preview camera made; each new camera adds offsetToAdd to it.
        /// </summary>
        protected static Vector3 currentCameraOffset = Vector3.zero;
    }
}
