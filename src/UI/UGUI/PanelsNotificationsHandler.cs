/*
 * Tracks which item ids count as new and shows a notification icon when any child block reports
 * something. The new-items list is static and saved in PlayerPrefs under a key for each PlayFab
 * id; the blocks read it through IsNewItem. Newly granted items are added to it and RemoveItem
 * takes seen ones out, and both paths save the list and re-run the blocks. Inventory updates and
 * basic login data also trigger a re-check. The last-awakened handler is kept in a static field so
 * static calls can refresh its display.
 */
using System.Collections.Generic;
using SolleTia.BackEnd;
using SolleTia.BackEnd.Inventory;
using UnityEngine;

using System.Linq;
using JetBrains.Annotations;
using PlayFab;
using PlayFab.Json;
using PlayFab.ClientModels;

namespace UI.UGUI
{
    public class PanelsNotificationsHandler : MonoBehaviour	
    {
        [SerializeField]
        private GameObject notificationIcon;

        [SerializeField]
        private List<PanelNotificationBlock> notificationsBlocks = new List<PanelNotificationBlock>();

        /// <summary>
        /// Shared by every handler instance. LoadItems can replace the list object, not just its
        /// contents.
        /// </summary>
        private static List<string> newItems = new List<string>();
        private static List<string> itemsToRemove = new List<string>();

        private static PanelsNotificationsHandler instance;

        private const string PREFS_CODE_NEW_ITEMS = "newPlayerItems-";

        void Awake()
        {
            instance = this;
            PlayFabInventoryClothes.onNewItems += OnNewItems;
            PlayFabInventoryCtrl.onUpdateInventory += OnUpdateInventory;
            // Delegates run in subscription order, so after login the list is loaded before the
            // blocks are checked.
            PlayFabCtrl.onLoadBasic += LoadItems;
            PlayFabCtrl.onLoadBasic += OnUpdateInventory;
            // When login has already happened, the same load and check run now instead of waiting
            // for the next onLoadBasic.
            if (PlayFabCtrl.IsLogged)
            {
                LoadItems();
                OnUpdateInventory();
            }
        }

        private void OnUpdateInventory()

        {
            bool hasNotification = false;
            foreach (var block in notificationsBlocks)
            {
                // The non-short-circuit |= calls every block, so each caches its own status even
                // after one has returned true. With no blocks the icon is hidden.
                hasNotification |= block.ProcessNotificationEvent();
            }

            notificationIcon.SetActive(hasNotification);
            UpdateAnimators();
        }


        public void UpdateAnimators()
        {
            foreach (var block in notificationsBlocks)
            {
                block.UpdateAnimators();
            }
        }


        /// <summary>
        /// IsNewItem, HasNewItem and IsNeedShowNewItemsNotifications all perform the same lookup.
        /// </summary>
        public static bool IsNewItem(string itemId)
        {
            return newItems.Contains(itemId);
        }

        public static bool HasNewItem(string itemId)
        {
            return newItems.Contains(itemId);
        }


        private void OnNewItems(List<ItemInstance> items)
        {
            foreach (var it in items)
            {
                // Skips ids already listed, so an id appears once however often it is granted.
                if(!newItems.Contains(it.ItemId))
                {
                    newItems.Add(it.ItemId);
                }
            }

            OnUpdateInventory();

            SaveItems();
        }

        private static void SaveItems()
        {
            // The key ends with the PlayFab id, so each account on the device keeps a separate
            // list.
            PlayerPrefs.SetString(PREFS_CODE_NEW_ITEMS + PlayFabCtrl.PlayFabId, JsonWrapper.SerializeObject(newItems));
        }

        private void LoadItems()
        {
            // Cleared first so a player with no saved key starts with an empty list instead of
            // keeping the previous one.
            newItems.Clear();
            
            if(PlayerPrefs.HasKey(PREFS_CODE_NEW_ITEMS + PlayFabCtrl.PlayFabId))
                newItems = JsonWrapper.DeserializeObject<List<string>>(PlayerPrefs.GetString(PREFS_CODE_NEW_ITEMS + PlayFabCtrl.PlayFabId));
        }

        void OnDestroy()
        {
            PlayFabInventoryClothes.onNewItems -= OnNewItems;
            PlayFabInventoryCtrl.onUpdateInventory -= OnUpdateInventory;
            PlayFabCtrl.onLoadBasic -= LoadItems;
            PlayFabCtrl.onLoadBasic -= OnUpdateInventory;
            if (instance == this)
            {
                instance = null;
            }
        }

        public static bool IsNeedShowNewItemsNotifications(string itemId)
        {
            return newItems.Contains(itemId);
        }

        /// <summary>
        /// A seen item is no longer new: it leaves the saved list and the badges are checked again.
        /// </summary>
        public static void RemoveItem(string itemId)
        {
            // Saves and refreshes only when the id was present; with no live instance, only the
            // list and its saved copy change.
            if (newItems.Remove(itemId))
            {
                SaveItems();
                instance?.OnUpdateInventory();
            }
        }
    }
}
