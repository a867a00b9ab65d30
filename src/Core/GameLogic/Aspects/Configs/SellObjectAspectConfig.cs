/*
 * Configures SellObjectAspect for ISellableAspect with a sell coefficient, a modifiable buy price
 * and a flag that allows selling.
 */
using Core.ComplexValue;
using UnityEngine;
using UnityEngine.Serialization;

namespace Core.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "SellObjectAspect", menuName = "Configs/AspectConfigs/SellObjectAspectConfigs/SellObjectAspect")]
    [System.Serializable]
    public class SellObjectAspectConfig : AspectConfigBase<ISellableAspect, SellObjectAspect>
    {
        /// <summary>
        /// FormerlySerializedAs keeps values saved under the old name SellPrice.
        /// </summary>
        [FormerlySerializedAs("SellPrice")]
        [SerializeField]
        public float SellСoefficient;

        [SerializeField]
        public ComplexFloatData BuyPrice;

        /// <summary>
        /// Defaults to true, so objects are sellable unless it is cleared.
        /// </summary>
        [SerializeField]
        public bool IsAbleToSell = true;
    }
}
