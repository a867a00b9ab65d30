/*
 * Holds the settings for the arrow-helper visual aspect as a Unity asset: two arrow prefabs, a
 * minimum drawing distance and an offset from the unit. The constructor's defaults apply until
 * serialized values replace them.
 */
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.GameLogic.Aspects.ArrowsHelper
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "ArrowHelperAspectConfig",
        menuName = "Configs/AspectConfigs/VisualAspectConfigs/ArrowHelperAspectConfig")]
    public class ArrowHelperAspectConfig : AspectConfigBase<IArrowHelperAspect, ArrowHelperAspect>
    {
        [SerializeField]
        public GameObject ArrowObject;
        [SerializeField]
        public GameObject FireArrowObject;
        public float MinDistanceToDraw;
        /// <summary>
        /// Where the arrow stands relative to the player's unit.
        /// </summary>
        public Vector3 ArrowOffset;


        /// <summary>
        /// By default the arrow sits half a unit above the unit, and the drawing threshold is 30.
        /// </summary>
        public ArrowHelperAspectConfig()
        {
            ArrowOffset = new Vector3(0,0.5f,0);
            MinDistanceToDraw = 30;
        }
    }
}
