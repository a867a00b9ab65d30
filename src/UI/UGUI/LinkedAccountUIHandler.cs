/*
 * Shows whether one kind of account is linked, using a PlayFab UserAccountInfo, and forwards taps
 * on its button. Awake wires the button to onLink once. InitWithAccountInfo sets the linked flag
 * that isAccountLinked reports and switches the linked and not-linked visuals. SetInProgressState
 * shows the progress visual and blocks the button while an operation runs.
 */
using System;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    /// <summary>
    /// One kind of account on the settings' accounts tab: shows whether it is linked to the
    /// player's account, and passes a tap on its button to onLink.
    /// </summary>
    public class LinkedAccountUIHandler : MonoBehaviour
    {
        public enum LinkedAccountType
        {
            GuestAccount,
            AndroidDeviceAccount,
            iOsDeviceAccount,
            GoogleAccount,
            GameCenterAccount,
            VKAccount,
            SolletiaAccount
        }

        public LinkedAccountType accountType;

        /// <summary>Localization key of this kind of account's name.</summary>
        [SerializeField]
        private string accountNameKey;

        [SerializeField]
        private Button actionButton;

        [SerializeField]
        private GameObject linkedState;

        [SerializeField]
        private GameObject notLinkedState;

        [SerializeField]
        private GameObject progressState;

        public Action<LinkedAccountUIHandler> onLink;

        private bool linked;

        private void Awake()
        {
            // The lambda reads onLink at tap time, so onLink may be assigned after Awake. While it
            // is null, a tap does nothing.
            if (actionButton != null)
                actionButton.onClick.AddListener(() => onLink?.Invoke(this));
        }

        public bool isAccountLinked()
        {
            return linked;
        }

        public string AccountName()
        {
            return Localization.Get(accountNameKey);
        }

        /// <summary>Shows whether this kind of account is linked; no info shows it unlinked.</summary>
        public void InitWithAccountInfo(UserAccountInfo accountInfo)
        {
            // Null account info counts as not linked.
            linked = accountInfo != null && IsLinked(accountInfo);
            if (linkedState != null)
                linkedState.SetActive(linked);
            if (notLinkedState != null)
                notLinkedState.SetActive(!linked);
        }

        /// <summary>
        /// Each kind maps to one field of the account info. VKAccount is judged by CustomIdInfo,
        /// and SolletiaAccount by a non-empty Username. GuestAccount falls to the default, linked
        /// when either the Android or the iOS device info is present.
        /// </summary>
        private bool IsLinked(UserAccountInfo accountInfo)
        {
            switch (accountType)
            {
                case LinkedAccountType.AndroidDeviceAccount:
                    return accountInfo.AndroidDeviceInfo != null;
                case LinkedAccountType.iOsDeviceAccount:
                    return accountInfo.IosDeviceInfo != null;
                case LinkedAccountType.GoogleAccount:
                    return accountInfo.GoogleInfo != null;
                case LinkedAccountType.GameCenterAccount:
                    return accountInfo.GameCenterInfo != null;
                case LinkedAccountType.VKAccount:
                    return accountInfo.CustomIdInfo != null;
                case LinkedAccountType.SolletiaAccount:
                    return !string.IsNullOrEmpty(accountInfo.Username);
                default:
                    return accountInfo.AndroidDeviceInfo != null || accountInfo.IosDeviceInfo != null;
            }
        }

        /// <summary>
        /// The linked and not-linked visuals are left as they are, so the progress visual shows
        /// alongside whichever one is active.
        /// </summary>
        public void SetInProgressState(bool inProgress)
        {
            if (progressState != null)
                progressState.SetActive(inProgress);
            if (actionButton != null)
                actionButton.interactable = !inProgress;
        }
    }
}
