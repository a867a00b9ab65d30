/*
 * Asset-menu config for an aura heal. Per the editor texts, objects within AreaRadius that satisfy
 * the ConditionConfig entries are healed by HealValue, and SelfHeal decides whether the owner is
 * healed too. CreateAffector builds a HealInAuraAffector per call without passing owner.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "HealInAuraAffector", menuName = "Configs/AffectorsConfigs/Other/HealInAuraAffector")]
    public class HealInAuraAffectorConfig : AffectorConfig
    {
        /// <summary>
        /// Per its description, true makes the range check use only the x and z axes, so height is
        /// ignored.
        /// </summary>
        [SerializeFieldName("Is2D", "Если true, то проверяет по оси x и z")]
        [SerializeField]
        public bool Is2D;
        
        [SerializeFieldName("Radius", "Радиус окружности, в которой происходит выборка объектов")]
        [SerializeField]
        public ComplexFloatData AreaRadius;

        [SerializeFieldName("HealValue", "Сколько нужно отхилить")]
        [SerializeField]
        public ComplexFloatData HealValue;

        [SerializeField]
        [SerializeFieldName("Condition Config", "Условие, при выполнении которого будут накладываться аффекторы")]
        public ConditionConfig[] ConditionConfig;

        [SerializeFieldName("SelfHeal", "Нужно ли хилить самого себя")]
        [SerializeField]
        public bool SelfHeal;
        
        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new HealInAuraAffector(this);
        }
    }
}
