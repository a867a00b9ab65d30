/*
 * Reports whether any entry in the inventory snapshot has a positive excess-parts count, stopping
 * at the first one found.
 */
using System;
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using UnityEngine;

namespace UI.UGUI
{
    public class ExcessPartsBlock : PanelNotificationBlock
    {
        protected override bool ProcessNotificationLogic()
        {
            bool isFind = false;

            foreach (var item in PlayFabInventoryCtrl.InventorySnapshot)
            {
                try
                {
                    if(ShopCollectedProductUIHandler.CountExcessParts(item) <= 0)
                        continue;
                    
                    isFind = true;
                    break;
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }

            return isFind;
        }
    }
}
