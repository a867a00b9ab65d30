/*
 * Chooses what the abort-matchmaking button does: it runs the caller's action, unless
 * SetDisconnectHandler(false) was called, in which case the press exits to the menu instead.
 */
using System;
using Core;
using UnityEngine;

namespace UI.UGUI
{
    public class AbortButtonHandlerHelper
    {
        private bool canJustClosePanel = true;

        public void SetDisconnectHandler(bool status)
        {
            canJustClosePanel = status;
        }

        public void OnAbortMatchmakingButtonPressed(Action invokeAction)
        {
            if (canJustClosePanel)
            {
                invokeAction?.Invoke();
            }
            else
            {
                ExitToMenu();
            }

            // Resetting to true limits the exit-to-menu behaviour to a single press.
            canJustClosePanel = true;
        }

        private void ExitToMenu()
        {
            Client.ClientController.ExitToMenu();
        }
    }
}
