/*
 * Configures an affector that switches on a charge. ModeOfMovement selects the charge mode, and
 * IsStopChangeDirection, per its description, stops turning and casting during it. CreateAffector
 * passes this config to a new ChargeAffector.
 */
using System;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Movable.Helpers;
using Core.GameLogic.Data;
using UnityEngine;
using Object = System.Object;

namespace Core.GameLogic.GameObjects
{
    [Serializable]
    [CreateAssetMenu(fileName = "ChargeAffectorConfig", menuName = "Configs/AffectorsConfigs/ChargeAffectorConfig")]
    [SerializeConfigInfo("Аффектор включающий чарж")]
    public class ChargeAffectorConfig : AffectorConfig
    {
        [SerializeField]
        [SerializeFieldName("ModeOfMovement", "Режим чаржа ")]
        public ModeOfMovement ModeOfMovement;
        
        [SerializeField]
        [SerializeFieldName("IsStopChangeDirection", "если не нужно чтобы мы ворочились и кастили")]
        public bool IsStopChangeDirection;

        protected override IAffector CreateAffector(IGameObject target)
        {
            return new ChargeAffector(this);
        }
    }
}
