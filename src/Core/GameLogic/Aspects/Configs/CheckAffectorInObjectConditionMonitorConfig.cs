/*
 * Editor-created asset that holds one affector config and, when asked, builds a
 * CheckAffectorInObjectConditionMonitor around itself so the monitor can work from that setting.
 */
using Core.GameLogic.GameObjects;
using Scripts.Core.GameLogic.Aspects.Conditions;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [System.Serializable]
    [SerializeConfigInfo("монитор, который проверяет нахождение аффектора на таргете")]
    [CreateAssetMenu(fileName = "CheckAffectorInObjectConditionMonitorConfig", menuName = "Configs/ConditionMonitors/CheckAffectorInObjectConditionMonitorConfig")]
    public class CheckAffectorInObjectConditionMonitorConfig : ConditionMonitorConfig
    {
        [SerializeFieldName("AffectorConfig", "конфиг аффектора который нужно проверять")]
        [SerializeField]
        public AffectorConfig AffectorConfig;
        
        /// <summary>
        /// The owner argument is not handed to the monitor; it receives only this config. One asset
        /// can therefore back a separate monitor for each call.
        /// </summary>
        public override IConditionMonitor Create(IGameObject owner)
        {
            return new CheckAffectorInObjectConditionMonitor(this);
        }
    }
}
