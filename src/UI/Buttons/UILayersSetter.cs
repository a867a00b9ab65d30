/*
 * Parents a transform under the layer transform configured for a layer kind. If none matches, it
 * falls back first to the first configured layer and then to this object's own transform, logging
 * an error at each fallback.
 */
using System.Linq;
using UI.UGUI;
using UnityEngine;

namespace UI.Buttons
{
    public class UILayersSetter : MonoBehaviour
    {
        [SerializeField] private LayerConfiguration[] layers = new LayerConfiguration[0];

        public void AddToLayer(Transform addedTransform, UIGraphicLayer layerType = UIGraphicLayer.Default)
        {
            var targetLayer = layers.FirstOrDefault(layer => layer.LayerType == layerType);

            if (targetLayer == null)
            {
                Core.Debug.LogErrorUI($"Не нашел слой для типа {layerType}. Пробуем взять первый.");
                targetLayer = layers.FirstOrDefault();
            }

            if (targetLayer == null)
            {
                Core.Debug.LogErrorUI($"Не настроена конфигурация слоев!");
            }

            // A matched configuration with no Layer assigned also falls back to this object's
            // transform, and false keeps local position, rotation and scale.
            addedTransform.SetParent(targetLayer?.Layer ?? transform, false);
        }
    }
}
