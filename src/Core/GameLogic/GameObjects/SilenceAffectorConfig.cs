/*
 * Asset-menu config listing skill tags that, per the editor text, cannot be cast. Unlike most
 * configs here, CreateAffector passes the owner into the new SilenceAffector.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "SilenceAffector", menuName = "Configs/AffectorsConfigs/Other/SilenceAffector")]
    [SerializeConfigInfo(" ")]
    public class SilenceAffectorConfig : AffectorConfig
    {
        [SerializeField]
        [SerializeFieldName("SkillTagses", "Тэги скилов, у которых нету возможности кастоваться")]
        public SkillTags [] SkillTags;
        
        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new SilenceAffector(this, owner);
        }
    }
}
