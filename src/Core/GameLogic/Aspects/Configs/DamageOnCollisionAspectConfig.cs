/*
 * Configures DamageOnCollisionAspect with a damage amount, a corpse-type generator and a delay,
 * pairing it with the IDamageOnCollisionAspect interface.
 */
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "DamageOnCollisionAspectConfig", menuName = "Configs/AspectConfigs/AuraAspectsConfigs/DamageOnCollisionAspectConfig")]
    public class DamageOnCollisionAspectConfig : AspectConfigBase<IDamageOnCollisionAspect, DamageOnCollisionAspect>
    {
        [SerializeField]
        public float DamageValue;

        [SerializeField]
        [SerializeFieldName("CorpseTypeGeneratorConfig", "типы корпсов, при нанесении дамаги")]
        public CorpseTypeGeneratorConfig CorpseTypeGeneratorConfig;

        /// <summary>
        /// Defaults to 1, and the field is independent of DamageValue.
        /// </summary>
        [SerializeField] 
        public float UpdateDelay = 1;
    }
}
