/*
 * Serializable pair that maps a layer kind to the transform UILayersSetter parents added objects
 * under.
 */
using System;
using UI.UGUI;
using UnityEngine;

namespace UI.Buttons
{
    [Serializable]
    public class LayerConfiguration
    {
        [SerializeField]
        public UIGraphicLayer LayerType;

        [SerializeField]
        public Transform Layer;
    }
}
