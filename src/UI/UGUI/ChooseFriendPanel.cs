using System;
using Core;
using UnityEngine;

namespace UI.UGUI
{
    /// <summary>
    /// Picks a friend (or the add-bot / remove-bot entries) for a team slot of the match group; the
    /// choice goes to the callback given to Show, and the panel closes.
    /// </summary>
    public class ChooseFriendPanel : MonoBehaviour
    {
        private const string AI_SLOT_NAME = "#AI";
        private const string REMOVE_BOT_NAME = "#RemoveBot";

        private Action<string, Team> onChoose;

        public static string AISlotName()
        {
            return AI_SLOT_NAME;
        }

        public static string RemoveBotName()
        {
            return REMOVE_BOT_NAME;
        }

        public void Show(Action<string, Team> chooseCallback)
        {
            onChoose = chooseCallback;
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Called by the entries of the list.
        /// </summary>
        public void OnChooseFriend(string friendId, Team team)
        {
            var callback = onChoose;
            OnCancel();
            callback?.Invoke(friendId, team);
        }

        public void OnCancel()
        {
            onChoose = null;
            gameObject.SetActive(false);
        }
    }
}
