using System;
using Core.Eventor.Reactive;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs.Authorization;
using Core.GameLogic.Data;
using Core.GameLogic.Modifiers.Configs;
using Core.GameLogic.Publics;
using Core.GameLogic.SiftConditions;
using Core.OnTrigger;
using Core.OnTrigger.Policies;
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
        /// When true, invisibility ends only when the carrier deals damage.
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
