/*
 * Configures an affector that removes affectors by tag. AffectorTag lists the tags, and
 * CreateAffector passes this config to a new ImmuneAffector.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Data;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "ImmuneAffectorConfig",menuName = "Configs/AffectorsConfigs/ImmuneAffectorConfig")]
    [SerializeConfigInfo("Аффектор который снимает аффекторы взависимости от тэга")]
    public class ImmuneAffectorConfig : AffectorConfig
    {
        /// <summary>
        /// The inspector label AffectorTagImmune differs from the field name AffectorTag, which
        /// also matches its element type's name.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("AffectorTagImmune", "Тэги по которым будут сняты аффекторы")]
        public AffectorTag[] AffectorTag;

        protected override IAffector CreateAffector(IGameObject target)
        {
            return new ImmuneAffector(this);
        }
    }
}
