/*
 * Asset-menu config holding the actions that, per the editor text, fire just before death.
 * CreateAffector returns a new UseActionBeforeDeathAffector without passing the owner.
 */
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "UseActionBeforeDeathAffector", menuName = "Configs/AffectorsConfigs/Other/UseActionBeforeDeathAffector")]
    [SerializeConfigInfo("Аффектор, который вызывает экшен перед смертью")]
    public class UseActionBeforeDeathAffectorConfig : AffectorConfig
    {
        [SerializeField]
        [SerializeFieldName("ActionConfig", "экшен, который будет срабатывать перед смертью")]
        public ActionConfig[] ActionConfig;
        
        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new UseActionBeforeDeathAffector(this);
        }
    }
}
