/*
 * Death aspect config that lists the condition monitors able to raise death. The aspect type is
 * fully qualified so that it names the DeathAspect under Scripts.Core.GameLogic.Aspects.
 */
using System;
using Core.GameLogic.GameObjects;
using Scripts.Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "DeathAspect", menuName = "Configs/AspectConfigs/DeathAspectConfigs/BaseDeathAspect")]
    public class DeathAspectConfig : AspectConfigBase<IDeathAspect, Scripts.Core.GameLogic.Aspects.DeathAspect>
    {
        [Tooltip("Список мониторов которые могут вызвать событие смерти, достаточно одного true(не шути с ним:), т.е. реализует  || ")]
        [SerializeField] public ConditionMonitorConfig[] ConditionMonitors;
    }
}
