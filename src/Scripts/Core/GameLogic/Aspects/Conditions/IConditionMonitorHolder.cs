/*
 * Attaches one action or a list of actions to a condition monitor, each call with status and
 * oneUse flags, and removes a monitor.
 */
using Core.GameLogic.GameObjects;
using System.Collections.Generic;
using UnityEngine;

namespace Scripts.Core.GameLogic.Aspects.Conditions
{
    public interface IConditionMonitorHolder
    {
        void AddConditionMonitorAction(IConditionMonitor conditionMonitor, IAction action, bool status, bool oneUse);

        void AddConditionMonitorActions(IConditionMonitor conditionMonitor, List<IAction> actions, bool status, bool oneUse);

        void RemoveConditionMonitor(IConditionMonitor conditionMonitor);
    }
}
