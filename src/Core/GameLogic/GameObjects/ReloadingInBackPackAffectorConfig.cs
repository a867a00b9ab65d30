/*
 * Asset-menu config for an affector that, per its editor text, lets weapons reload while in the
 * backpack. It holds a bool that turns this on and a LogicalModificationType for the modification.
 * CreateAffector returns a new ReloadingInBackPackAffector.
 */
using System;
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "ReloadingInBackPackAffector", menuName = "Configs/AffectorsConfigs/Other/ReloadingInBackPackAffector")]
    [SerializeConfigInfo("аффектор, который позволяет перезаряжать пушки в рюкзаке")]
    public class ReloadingInBackPackAffectorConfig : AffectorConfig
    {
        [SerializeFieldName("StunModificator", "Если тру - то релодимся в сумке")]
        [SerializeField]
        public bool RealodingModificator;

        [SerializeField]
        [SerializeFieldName("ModificaionType", "Тип модификации ")]
        public LogicalModificationType ModificaionType;
        
        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new ReloadingInBackPackAffector(this);
        }
    }
}
