/*
 * Asset-menu config that, per its editor texts, checks a target chosen by a context sifter for
 * damage under DamageKey. When the conditions are met, it applies the listed affectors to that
 * target. CreateAffector returns a new TongueAffector without passing the owner.
 */
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "TongueAffector", menuName = "Configs/AffectorsConfigs/Other/TongueAffector")]
    public class TongueAffectorConfig : AffectorConfig
    {
        [SerializeFieldName("DamageKey", "ключ по которому мы проверяем дамаг")]
        [SerializeField]
        public string DamageKey;
        
        [SerializeFieldName("AffectorConfig", "аффекторы, которые навешиваем на таргет при выполнении условий")]
        [SerializeField]
        public AffectorConfig[] AffectorConfig;
        
        [SerializeFieldName("Target", "таргет, у которого проверяем нанесение дамаги")]
        [SerializeField]
        public ContextSiftterIGameObjectConfig Target;
        
        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new TongueAffector(this);
        }
    }
}
