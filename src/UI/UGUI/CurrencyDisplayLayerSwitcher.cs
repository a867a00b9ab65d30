/*
 * Moves configured UI transforms under one of several layer containers, picked by a
 * SwitchableLayer value, through a static entry point. The most recently awakened switcher becomes
 * the static instance. SetLayer does nothing when no instance is alive or no entries are set. For
 * each entry, SwitchParentData scans its LayerOption array in order and reparents its transform
 * under the first matching option's RectTransform. If nothing matches, the transform stays where
 * it is.
 */
using UnityEngine;

namespace UI.UGUI
{
    public class CurrencyDisplayLayerSwitcher : MonoBehaviour
    {
        /// <summary>
        /// Set by the last switcher to run Awake and cleared in OnDestroy.
        /// </summary>
        private static CurrencyDisplayLayerSwitcher instance;

        [SerializeField] private SwitchParentData[] switchableObjects;

        public static void SetLayer(SwitchableLayer switchableLayer)
        {
            if (instance == null || instance.switchableObjects == null)
            {
                return;
            }

            instance.SetLayerImplementation(switchableLayer);
        }

        private void Awake()
        {
            instance = this;
        }

        private void OnDestroy()
        {
            instance = null;
        }

        private void SetLayerImplementation(SwitchableLayer switchableLayer)
        {
            foreach (SwitchParentData switchableData in switchableObjects)
            {
                switchableData.SetLayerTransform(switchableLayer);
            }
        }
    }

    [System.Serializable]
    public struct SwitchParentData
    {
        [SerializeField] public Transform targetTransform;
        [SerializeField] private LayerOption[] layerOptions;

        public void SetLayerTransform(SwitchableLayer targetLayer)
        {
            foreach (LayerOption layerOption in layerOptions)
            {
                // Options are checked in array order, so with duplicate layer entries only the
                // first one is used.
                if (layerOption.IsMatchlayer(targetLayer))
                {
                    // Passing false keeps the local position, rotation and scale, so the element
                    // is placed relative to the new layer rather than keeping its world position.
                    targetTransform.SetParent(layerOption.LayerTransform, false);

                    return;
                }
            }
        }
    }
    [System.Serializable]
    public struct LayerOption
    {
        [SerializeField] private SwitchableLayer switchableLayer;
        [SerializeField] public RectTransform LayerTransform;

        public bool IsMatchlayer(SwitchableLayer layer)
        {
            return switchableLayer == layer;
        }
    }
}
