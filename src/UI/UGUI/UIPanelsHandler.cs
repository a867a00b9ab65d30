/*
 * Tracks open UI panels on a static stack whose top is the current panel. Registering pushes a
 * panel, and unregistering pops it only while it is on top, so nested openings unwind in order.
 * InLobby is true only when Lobby is on top.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UI.UGUI
{
    public static class UIPanelsHandler
    {
        public static bool HasCurrentPanel { get { return panels.Count > 0; } }
        public static HandledPanel CurrentHandledPanel {
            get { return HasCurrentPanel ? panels.Peek() : HandledPanel.Undefined; }
        }

        public static bool InLobby { get { return HasCurrentPanel && CurrentHandledPanel == HandledPanel.Lobby; } }

        private static Stack<HandledPanel> panels = new Stack<HandledPanel>();

        /// <summary>
        /// For example, with the stack [Lobby, Shop], unregistering Lobby changes nothing, while
        /// unregistering Shop leaves [Lobby]. Unregistering with an empty stack is ignored.
        /// </summary>
        public static void RegisterPanel(HandledPanel handledPanel, bool register)
        {
            if (register)
            {
                panels.Push(handledPanel);
            }
            else
            {
                if (panels.Count == 0)
                {
                    return;
                }

                // Not the current panel. Cannot do 'break;' because the panel can be opened multiple times
                if (panels.Peek() != handledPanel)
                {
                    return;
                }

                panels.Pop();
            }
        }

        /// <summary>
        /// Logs the top panel through LogError and stays silent when the stack is empty.
        /// </summary>
        public static void ShowCurrentState()
        {
            if (HasCurrentPanel)
            {
                Debug.LogError(" Current panel:  " + CurrentHandledPanel);
            }
        }
    }
}
