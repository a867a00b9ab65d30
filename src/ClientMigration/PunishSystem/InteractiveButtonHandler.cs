/*
 * A button's interactable flag is its own enabled flag combined with its group's state. Group
 * states and the registered handlers are static, shared by every instance, and kept until Clear. A
 * handler follows group switches only after Initialize registers it, and OnDestroy unregisters it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMigration.PunishSystem
{
    /// <summary>
    /// A button that can be pressed only while it is enabled itself and its group is on; a group
    /// is switched for all its buttons at once. Groups start on.
    /// </summary>
    public class InteractiveButtonHandler : MonoBehaviour
    {
        public enum InteractiveButtonGroup
        {
            Default,
            MatchButtons
        }

        private static readonly Dictionary<InteractiveButtonGroup, bool> groupStates = new Dictionary<InteractiveButtonGroup, bool>();
        private static readonly List<InteractiveButtonHandler> handlers = new List<InteractiveButtonHandler>();

        [SerializeField]
        private InteractiveButtonGroup group;

        [SerializeField]
        private Button button;

        private bool isEnabled = true;

        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                Refresh();
            }
        }

        public void Initialize()
        {
            if (button == null)
                button = GetComponent<Button>();
            // The guard keeps repeated Initialize calls from registering one handler twice and
            // refreshing it twice per group switch.
            if (!handlers.Contains(this))
                handlers.Add(this);
            Refresh();
        }

        private void OnDestroy()
        {
            handlers.Remove(this);
        }

        private void Refresh()
        {
            if (button != null)
                button.interactable = isEnabled && GetGroupState(group);
        }

        public static bool GetGroupState(InteractiveButtonGroup group)
        {
            bool state;
            // A group that was never set counts as on, so every group reads true after Clear
            // empties the dictionary.
            return !groupStates.TryGetValue(group, out state) || state;
        }

        public static void SetGroupState(InteractiveButtonGroup group, bool state)
        {
            groupStates[group] = state;
            // Only registered handlers of that group are refreshed; any other button picks up the
            // new state on its own next Refresh.
            foreach (var handler in handlers)
            {
                if (handler.group == group)
                    handler.Refresh();
            }
        }

        /// <summary>Forgets the buttons and turns every group back on.</summary>
        public static void Clear()
        {
            groupStates.Clear();
            handlers.Clear();
        }
    }
}
