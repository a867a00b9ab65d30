/*
 * Editor-created aspect config with a single setting, RecordStatistics, which defaults to Collect.
 * It builds through the generic IAspect and BaseAspect pair, not a dedicated aspect type.
 */
using System;
using UnityEngine;
using Scripts.Core.GameLogic.Aspects;

namespace Core.GameLogic.Aspects.Configs
{
    /// <summary>
    /// Конфиг для записи статистики нанесения урона
    /// </summary>
    [CreateAssetMenu(fileName = "DealDamageObserverAspectConfig",
        menuName = "Configs/AspectConfigs/Observers/DealDamageObserverAspectConfig")]
    [Serializable]
    public class DealDamageObserverAspectConfig : AspectConfigBase<IAspect, BaseAspect>
    {
        public RecordStatistics RecordStatistics = RecordStatistics.Collect;
    }
}
