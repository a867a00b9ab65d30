/*
 * Configures an affector that makes an object invisible. CreateAffector passes this config to a
 * new InvisibilityAffector.
 */
using System;
using Core.GameLogic.Aspects;
using Core.GameLogic.Data;
using UnityEngine;
using Object = System.Object;

namespace Core.GameLogic.GameObjects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "InvisibilityAffectorsConfig", menuName = "Configs/AffectorsConfigs/InvisibilityAffectorsConfig")]
    [SerializeConfigInfo("Аффектор включающий невидимость объекту")]
    public class InvisibilityAffectorsConfig : AffectorConfig
    {
        /// <summary>
        /// False by default. When true, per its description, invisibility ends only once damage has
        /// been dealt.
        /// </summary>
        [SerializeFieldName("CheckDealDamage", "будем ли мы выводить из инвиза только когда нанесли урон")]
        [SerializeField]
        public bool CheckDealDamage;

        protected override IAffector CreateAffector(IGameObject target)
        {
            return new InvisibilityAffector(this);
        }
    }
}
