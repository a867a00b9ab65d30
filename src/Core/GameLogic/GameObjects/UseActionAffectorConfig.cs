/*
 * Asset-menu config for an affector that, per its editor texts, creates its actions each tick once
 * applied. TimeTick, defaulting to 1, sets the interval. The class carries the
 * ItsCreateIGameObject marker and its actions carry ObjectIsCreated. CreateAffector passes the
 * target into the new UseActionAffector.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;
using UnityEngine.EventSystems;


namespace Core.GameLogic.GameObjects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "UseActionAffectorConfig", menuName = "Configs/AffectorsConfigs/UseActionAffectorConfig")]
    [SerializeConfigInfo("Конфиг аффектора, вызывающего экшен  ")]
    [ItsCreateIGameObject]
    public class UseActionAffectorConfig : AffectorConfig
    {
        [SerializeFieldName("Action", "Экшен, который создается при наложении эффектора, каждый тик")]
        [ObjectIsCreated]
        [SerializeField]
        public ActionConfig[] ActionConfigs;
        
        [SerializeFieldName("Time Tick", "Время, раз в которое будет проверяться есть ли в зоне объекты")]
        [SerializeField]
        public float TimeTick = 1;
        
        
        protected override IAffector CreateAffector(IGameObject target)
        {
            return new UseActionAffector(this, target);
        }
    }
}
