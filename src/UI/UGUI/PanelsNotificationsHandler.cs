using System.Collections.Generic;
using SolleTia.BackEnd;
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
        /// Static so the new-item list is shared by all instances and reachable from the static
        /// queries.
        /// </summary>
        private static List<string> newItems = new List<string>();
        private static List<string> itemsToRemove = new List<string>();

        private static PanelsNotificationsHandler instance;

        private const string PREFS_CODE_NEW_ITEMS = "newPlayerItems-";

        void Awake()
        {

        }

        private void OnUpdateInventory()

        {

        }


        public void UpdateAnimators()
        {
        }


        public static bool IsNewItem(string itemId)
        {
            return false;
        }

        public static bool HasNewItem(string itemId)
        {
            return false;
        }


        private void OnNewItems(List<ItemInstance> items)
        {
            foreach (var it in items)
            {
                // Ids are kept unique; repeated grants of an item add it once.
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

        }

        /// <summary>
        /// The prefs key includes the PlayFab id so each account on a device has its own list.
        /// </summary>
        private void LoadItems()
        {
            // Cleared first so an account without saved data starts empty instead of keeping the
            // previous account's items.
            newItems.Clear();
            
            if(PlayerPrefs.HasKey(PREFS_CODE_NEW_ITEMS + PlayFabCtrl.PlayFabId))
                newItems = JsonWrapper.DeserializeObject<List<string>>(PlayerPrefs.GetString(PREFS_CODE_NEW_ITEMS + PlayFabCtrl.PlayFabId));
        }

        void OnDestroy()
        {

        }

        public static bool IsNeedShowNewItemsNotifications(string itemId)
        {
            return newItems.Contains(itemId);
        }

        public static void RemoveItem(string itemId)
        {
        }
    }
}
