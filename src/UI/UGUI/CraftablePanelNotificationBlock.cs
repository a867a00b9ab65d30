/*
 * Lights a notification icon for each group of catalog items when the player holds what is needed
 * to craft any item in that group, and reports whether any group qualifies.
 */
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using UnityEngine;

namespace UI.UGUI
{
    public class CraftablePanelNotificationBlock : PanelNotificationBlock
    {
        [SerializeField]
        protected string catalogId = "chests";

        [SerializeField]
        protected ElementTypes[] elementTypes;

        protected override bool ProcessNotificationLogic()
        {
            bool result = false;
            ShopCollectedProductUIHandler craftTable = new ShopCollectedProductUIHandler();

            // Every group is visited and its icon set even after result is already true, so icons
            // for groups with nothing ready are switched off.
            for (int i = 0; i < elementTypes.Length; i++)
            {
                bool isFind = false;
                foreach (string itemName in elementTypes[i].typesNames)
                {
                    CatalogItem item = PlayFabCatalogsCtrl.GetCatalogItem(catalogId, itemName);

                    if (craftTable.IsPlayerHasItemToReadyForCreation(item))
                    {
                        isFind = true;
                        result = true;
                    }
                }

                elementTypes[i].notificationIconObject.SetActive(isFind);
            }

            return result;
        }
    }

    /// <summary>
    /// One inspector row: the icon to toggle and the catalog item ids checked for it. The name
    /// field is not read here.
    /// </summary>
    [System.Serializable]
    public class ElementTypes
    {
        public string name;
        public GameObject notificationIconObject;
        public string[] typesNames;
    }
}
