/*
 * Sells the surplus parts of PersonalChip inventory items in batches. Creating an instance
 * subscribes it to inventory updates, and each update collects the instance ids of chips with
 * excess parts and starts a coroutine that sends them through SellExcessParts. The two static
 * flags are shared by every run: one holds the next batch back until the previous callback
 * arrives, and the other marks that the last batch has been sent.
 */
using static Core.SharedSingletons;
using SolleTia.BackEnd;
using System.Collections.Generic;

public class WorkshopExcessChipsSaler
{

    /// <summary>
    /// Largest batch per sale call; 19 queued ids go out as 8, 8 and 3.
    /// </summary>
    private const int MAX_SELL_ITEMS_COUNT = 8;
    private static bool sellingInProgress;
    private static bool sellingFinished;

    public WorkshopExcessChipsSaler()
    {
        PlayFabInventoryCtrl.onUpdateInventory += OnUpdateInventory;
    }
    
    private void OnUpdateInventory()
    {
        CheckIfNeedSellChipsExcessParts();
    }
    public static void CheckIfNeedSellChipsExcessParts()
    {
        var itemInstanceIdsForSell = new Queue<string>();
        foreach (var item in PlayFabInventoryCtrl.InventorySnapshot)
        {
            if (item.ItemClass != "PersonalChip")
            {
                continue;
            }
            if (!PlayFabInventoryCtrl.HasExcessParts(item))
            {
                continue;
            }
            itemInstanceIdsForSell.Enqueue(item.ItemInstanceId);
        }
        
        CoroutinesController.StartSimpleCoroutine(SellExcessChipsCoroutine(itemInstanceIdsForSell));
    }

    private static System.Collections.IEnumerator SellExcessChipsCoroutine(Queue<string> itemInstanceIdsForSell)
    {
        if (itemInstanceIdsForSell.Count <= 0)
        {
            yield break;
        }
        do
        {
            // Waits one frame per pass until the previous batch's callback clears the flag,
            // including a batch from an earlier run.
            while (sellingInProgress)
            {
                yield return null;
            }

            var itemsCount = itemInstanceIdsForSell.Count < MAX_SELL_ITEMS_COUNT
                ? itemInstanceIdsForSell.Count 
                : MAX_SELL_ITEMS_COUNT;
            var itemInstanceIds = new string[itemsCount]; 
            for (var i = 0; i < itemsCount; i++)
            {
                itemInstanceIds[i] = itemInstanceIdsForSell.Dequeue();
            }
            sellingInProgress = true;
            PlayFabPurchaseCtrl.SellExcessParts(itemInstanceIds, SellItemsCallback);
        } while (itemInstanceIdsForSell.Count != 0);
        
        // Set right after the last batch is sent, so only callbacks arriving after this point
        // refresh user info and inventory.
        sellingFinished = true;
    }

    private static void SellItemsCallback(bool result)
    {
        sellingInProgress = false;
        // Refreshes only after a successful sale once every batch is sent, then resets the flag
        // for the next run.
        if (result && sellingFinished)
        {
            PlayFabUserInfoCtrl.UpdateUserInfo();
            PlayFabInventoryCtrl.UpdateInventory();
            sellingFinished = false;
        }
    }
}
