/*
 * Monitor asset that records which objects a collision monitor watches, which kind of contact it
 * reacts to and which physics layers count. It then builds a CollisionConditionMonitor from this
 * config.
 */
using Core.GameLogic.GameObjects;
using Core.GameLogic.Guns;
using Scripts.Core.GameLogic.Aspects.Conditions;
using UnityEngine;
using UnityEngine.Serialization;

namespace Core.GameLogic.Aspects.Configs
{
    [System.Serializable]
    [SerializeConfigInfo("Монитор вызывающий обновления при взаимодействиях с коллизииями")]
    [CreateAssetMenu(fileName = "CollisionConditionMonitor", menuName = "Configs/ConditionMonitors/CollisionConditionMonitor", order = 1)]
    public class CollisionConditionMonitorConfig : ConditionMonitorConfig
    {
        [SerializeField]
        [SerializeFieldName("Objects Type", "Какие обьекты отслеживает монитор")]
        public CollisionConditionMonitorObjectsType ObjectsType;
        [SerializeField]
        [SerializeFieldName("Detection Type", "Какое взаимодействие обьектов отслеживается")]
        public CollisionConditionMonitorDetectionType DetectionType;
        [SerializeField]
        public LayerMask CollisionLayerMask;
        
        /// <summary>
        /// Each call builds a new monitor. The owner is not handed to it; only this config is.
        /// </summary>
        public override IConditionMonitor Create(IGameObject owner)
        {
            return new CollisionConditionMonitor(this);
        }
    }
}
