/*
 * Configures an affector that checks dealt healing or damage for ContextId in its context and,
 * when it is present, places the AffectorConfig entries on the target. CreateAffector passes this
 * config, not the owner, to a new AddAffectorOnDealHealingAffector.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Data;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [System.Serializable]
    [SerializeConfigInfo("Аффектор, который проверяет на нанесение хила или дамага определенный контекст и если он существует - навешиваем аффектор на цель")]
    [CreateAssetMenu(fileName = "AddAffectorOnDealHealingAffector", menuName = "Configs/AffectorsConfigs/Other/AddAffectorOnDealHealingAffector")]
    public class AddAffectorOnDealHealingAffectorConfig : AffectorConfig
    {
        [SerializeFieldName("ContextId", "айдишник, который будет лежать в контексте дамага")]
        [SerializeField] 
        public string ContextId;

        /// <summary>
        /// Entries here are full affector configs, so each can carry its own conditions, lifetime
        /// and visuals from AffectorConfig.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("AffectorConfig", "аффекторы которые будут наложенны на цель")]
        public AffectorConfig[] AffectorConfig;
        
        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new AddAffectorOnDealHealingAffector(this);
        }
    }
}
