/*
 * Configures an affector that places AffectorConfigs on the last target its owner damaged,
 * optionally only for the weapon named in OnlyForGunPlayFabId. CreateAffector passes this config
 * to a new MarkAffector.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Data;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [System.Serializable]
    [SerializeConfigInfo("аффектор, который навешивает на последнюю цель по которой был нанесен урон афектор")]
    [CreateAssetMenu(fileName = "MarkAffector", menuName = "Configs/AffectorsConfigs/Other/MarkAffector")]
    public class MarkAffectorConfig : AffectorConfig
    {
        [SerializeFieldName("AffectorConfigs", "аффекторы, которые накладываются на чувака по которому был нанесен урон")]
        [SerializeField]
        public AffectorConfig[] AffectorConfigs;
        
        /// <summary>
        /// Per its description, the weapon restriction applies only when this is filled in.
        /// </summary>
        [SerializeFieldName("OnlyForGunPlayFabId", "если указать - то налаживаться будет только для этого оружия.")]
        [SerializeField]
        public string OnlyForGunPlayFabId;

        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new MarkAffector(this);
        }
    }
}
