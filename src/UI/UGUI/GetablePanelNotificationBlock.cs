/*
 * Reports whether any listed catalog item is still in the handler's new-items list. Unlike the
 * craftable block it toggles no per-group icons; display is left to the base class's animators and
 * the handler.
 */
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using UnityEngine;

namespace UI.UGUI
{
    public class GetablePanelNotificationBlock : PanelNotificationBlock
    {
        [SerializeField]
        protected string catalogId = "chests";

        [SerializeField]
        protected ElementTypes[] elementTypes;

        protected override bool ProcessNotificationLogic()
        {
            bool result = false;

            for (int i = 0; i < elementTypes.Length; i++)
            {
                foreach (string itemName in elementTypes[i].typesNames)
                {
                    CatalogItem item = PlayFabCatalogsCtrl.GetCatalogItem(catalogId, itemName);

                    if (PanelsNotificationsHandler.IsNewItem(item.ItemId))
                    {
                        result = true;
                    }
                }
            }

            return result;
        }
    }
}
