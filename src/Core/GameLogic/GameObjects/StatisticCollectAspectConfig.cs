/*
 * Settings-free asset config that pairs IStatisticCollectAspect with StatisticCollectAspect,
 * created from the Configs asset menu.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [CreateAssetMenu(fileName = "StatisticCollectAspect", menuName = "Configs/AspectConfigs/Other/StatisticCollectAspect")]
    [System.Serializable]
    public class StatisticCollectAspectConfig : AspectConfigBase<IStatisticCollectAspect, StatisticCollectAspect> { }
}
