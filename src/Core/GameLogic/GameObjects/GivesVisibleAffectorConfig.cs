/*
 * Configures an affector that grants vision over the object it sits on by applying
 * VisibleModificator. CreateAffector passes this config to a new GivesVisibleAffector.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Data;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [System.Serializable]
    [SerializeConfigInfo("аффектор который дает вижен по объекту на котором висит")]
    [CreateAssetMenu(fileName = "GivesVisibleAffector", menuName = "Configs/AffectorsConfigs/Other/GivesVisibleAffector")]
    public class GivesVisibleAffectorConfig : AffectorConfig
    {
        /// <summary>
        /// A BoolModificator rather than a plain bool, so it carries its own way of being applied.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("VisibleModificator", "Это изменение видимости будет наложено.")]
        public BoolModificator VisibleModificator;

        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new GivesVisibleAffector(this);
        }
    }
}
