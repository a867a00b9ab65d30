/*
 * Runs lists of actions when condition monitors report a status. Monitors are kept once per status
 * value, and each entry holds the actions to run and whether the monitor is dropped after one run.
 * AddMonitor registers an action and subscribes to the monitor's change event on first sight. The
 * event handler runs the actions registered for the reported status, while RemoveMonitor and Clear
 * unsubscribe and release monitors.
 */
using Core.GameLogic.GameObjects;
using Scripts.Core.GameLogic.Aspects.Conditions;
using System.Collections.Generic;


namespace Core.GameLogic
{
    /// <summary>
    /// A struct, but Actions is a shared list, so adding to the copy that a dictionary indexer
    /// returns still changes the stored entry.
    /// </summary>
    public struct ActionContainer
    {
        public bool OneUse { get; }
        public List<IAction> Actions { get; }

        public ActionContainer(bool oneUse, List<IAction> actions)
        {
            Actions = actions;
            OneUse = oneUse;
        }
    }

    public class ServiceConditionsMonitors
    {
        /// <summary>
        /// The outer keys are exactly true and false, created in the constructor. AddMonitor and
        /// the handler index them directly.
        /// </summary>
        public Dictionary<bool, Dictionary<IConditionMonitor, ActionContainer>> conditionsMonitors;
        public ServiceConditionsMonitors()
        {
            InitializeMonitors();
        }

        public void AddMonitor(IConditionMonitor conditionMonitor, IAction action, bool status, bool oneUse)
        {
            // Checked before the add below, so it tells whether the monitor was already known
            // under either status.
            bool subscribed = conditionsMonitors[true].ContainsKey(conditionMonitor) || conditionsMonitors[false].ContainsKey(conditionMonitor);
            // OneUse is fixed by the first registration for a monitor and status. Later calls with
            // a different oneUse only append their action.
            if (!conditionsMonitors[status].ContainsKey(conditionMonitor))
            {
                conditionsMonitors[status].Add(conditionMonitor, new ActionContainer(oneUse, new List<IAction>()));
            }

            // The handler is subscribed once per monitor, whatever the number of actions or
            // statuses registered for it.
            if (!subscribed)
            {
                conditionMonitor.OnConditionCnahge += OnConditionCnahge;
            }
            conditionsMonitors[status][conditionMonitor].Actions.Add(action);
        }

        private void OnConditionCnahge(ProcessContext context, IConditionMonitor monitor, bool status)
        {
            // A status with no registered actions for this monitor is ignored.
            if (!conditionsMonitors[status].ContainsKey(monitor))
            {
                return;
            }

            var activeMonitor = conditionsMonitors[status][monitor];
            foreach (var action in activeMonitor.Actions)
            {
                action.Use(context);
            }

            // Removing a one-use monitor drops it under both statuses. A monitor registered once
            // for true and once for false therefore loses its false actions as soon as true fires.
            if (activeMonitor.OneUse)
            {
                RemoveMonitor(monitor);
            }
        }

        private void InitializeMonitors()
        {
            conditionsMonitors = new Dictionary<bool, Dictionary<IConditionMonitor, ActionContainer>> {
                { true, new Dictionary<IConditionMonitor, ActionContainer>() },
                { false, new Dictionary<IConditionMonitor, ActionContainer>() }
            };
        }

        public void RemoveMonitor(IConditionMonitor conditionMonitor)
        {
            // For a monitor that was never added, the unsubscribe and the removals change nothing,
            // but Release is still called.
            conditionMonitor.OnConditionCnahge -= OnConditionCnahge;
            conditionMonitor.Release();
            if (conditionsMonitors[true].ContainsKey(conditionMonitor))
            {
                conditionsMonitors[true].Remove(conditionMonitor);
            }
            if (conditionsMonitors[false].ContainsKey(conditionMonitor))
            {
                conditionsMonitors[false].Remove(conditionMonitor);
            }
        }

        public void Clear()
        {
            // Unsubscribes and releases in a first pass, then empties the dictionaries in a second
            // loop, because clearing a dictionary while enumerating its keys would throw. The true
            // and false entries remain, so monitors can be added again afterwards.
            foreach (var dict in conditionsMonitors.Values)
            {
                foreach (var monitor in dict.Keys)
                {
                    monitor.OnConditionCnahge -= OnConditionCnahge;
                    monitor.Release();
                }
            }
            foreach (var dict in conditionsMonitors)
            {
                dict.Value.Clear();
            }
        }

    }
}
