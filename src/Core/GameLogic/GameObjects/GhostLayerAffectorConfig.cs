/*
 * Configures a ghost affector that lets an object pass through others. GhostModificator is the
 * value applied, and ModificaionType is a LogicalModificationType rather than the numeric kind
 * other configs use. CreateAffector passes this config to a new GhostLayerAffector.
 */
using System;
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Data;
using UnityEngine;
using Object = System.Object;

namespace Core.GameLogic.GameObjects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "GhostLayerAffectorConfig", menuName = "Configs/AffectorsConfigs/Other/GhostLayerAffectorConfig")]
    [SerializeConfigInfo("Эффектор госта, короче можешь бегать сквозь других")]
    public class GhostLayerAffectorConfig : AffectorConfig
    {
        [SerializeField]
        [SerializeFieldName("GhostModificator", "если тру то будем бегать сквозь других")]
        public bool GhostModificator;
        
        [SerializeField]
        [SerializeFieldName("ModificaionType", "Тип модификации ")]
        public LogicalModificationType ModificaionType;

        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new GhostLayerAffector(this);
        }
    }
}
