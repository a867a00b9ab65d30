/*
 * Workshop rules computed from settings, catalog data and the player's current state.
 * GetSlotsByLevels lists every slot with the workshop level that unlocks it, and
 * ValidateCatalogItem decides whether a catalog item belongs in the workshop. The two state
 * methods choose the starting state of an item offered for production and the state of an item
 * already in production.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using UI.UGUI;
using UnityHelpers;

public static class WorkshopHelper
{
    /// <summary>
    /// Base slots, plus premium slots for premium users, need level 0; then each Levels entry adds
    /// its SlotsUnlocked slots at its Level, with indexes continuing in order. For a premium user,
    /// BaseSlots 3, PremiumSlots 1 and one entry {Level 2, SlotsUnlocked 2} give slots 0 to 3 at
    /// level 0 and slots 4 and 5 at level 2.
    /// </summary>
    public static List<WorkshopSlotForLevel> GetSlotsByLevels(WorkshopSettings settings)
    {
        var count = 0;
        var levels = new List<WorkshopSlotForLevel>();

        var baseSlot = settings.BaseSlots + (PlayFabPremiumCtrl.UserHasPremium() ? settings.PremiumSlots : 0);
        for (var j = 0; j < baseSlot; j++)
        {
            levels.Add(new WorkshopSlotForLevel(count, 0));
            count++;
        }
        foreach (var levelInfo in settings.Levels)
        {
            for (var j = 0; j < levelInfo.SlotsUnlocked; j++)
            {
                levels.Add(new WorkshopSlotForLevel(count, levelInfo.Level));
                count++;
            }
        }
        return levels;
    }

    /// <summary>
    /// True only when the item has the "producible" tag and custom data containing "workshopInfo",
    /// and, if "MinVersion" is present, a version string that passes ValidateGameVersion.
    /// </summary>
    public static bool ValidateCatalogItem(this CatalogItem catalogItem)
    {
        var hasProducableTag = catalogItem?.Tags?.Contains("producible") ?? false;
        var catalogItemCustomData = catalogItem.GetCustomData();
        if (catalogItemCustomData != null)
        {
            var gameVersionValid = true;
            if (catalogItemCustomData.ContainsKey("MinVersion"))
            {
                gameVersionValid = (catalogItemCustomData["MinVersion"] as string).ValidateGameVersion();
            }
            return hasProducableTag && gameVersionValid && catalogItemCustomData.ContainsKey("workshopInfo") ;    
        }
        return false;
    }

    public static WorkshopHandlerState GetSourceHandlerState(CatalogItem catalogItem)
    {
        var workshopItemInfo = PlayFabWorkshopCtrl.GetWorkshopItemInfo(catalogItem);
        // Workshop info that can't be read is logged, and the item is shown locked.
        if (workshopItemInfo == null)
        {
            Core.Debug.LogErrorPlayFab("Не смог спарсить данные для воркшопа. ItemId = " + catalogItem.ItemId);
            return WorkshopHandlerState.ContentLocked;
        }
        var handlerState = WorkshopHandlerState.ReadyForProduction;
        // A level shortfall only marks the item locked; the checks below still run and can return
        // early.
        if (workshopItemInfo.RequiredWorkshopLevel.HasValue &&
            workshopItemInfo.RequiredWorkshopLevel.Value > PlayFabWorkshopCtrl.PlayerData.Level)
        {
            handlerState = WorkshopHandlerState.ContentLocked;
        }
        if (catalogItem.IsChip())
        {
            var charId = catalogItem.GetCharacterId();
            var character = PlayFabCharacterCtrl.CharactersInfo.FirstOrDefault(info => info.id == charId);
            // A chip whose character is buyable but not yet available to the player is locked
            // straight away.
            if (character != null && character.IsBuyable && 
                !PlayFabCharacterCtrl.IsAvailableCharacter(charId))
            {
                return WorkshopHandlerState.ContentLocked;
            }
        }
        var itemInstance = PlayFabInventoryCtrl.GetItemById(catalogItem.ItemId);
        var maximumParts = PlayFabInventoryCtrl.GetInventoryItemPartsLimit(catalogItem);
        // Adds what the player holds, what is already in production and one more batch, and
        // compares the sum with the parts limit. With 5 held, 2 in production and a batch of 3, a
        // limit of 10 keeps the item available and a limit of 9 locks it.
        if (itemInstance != null && itemInstance.RemainingUses.HasValue)
        {
            var alreadyProduced = PlayFabWorkshopCtrl.PlayerData.Progress
                .Sum(item => item.ItemId == catalogItem.ItemId ? item.Amount : 0);

            if (itemInstance.RemainingUses.Value + alreadyProduced + workshopItemInfo.Amount > maximumParts)
            {
                handlerState = WorkshopHandlerState.ContentLocked;
            }
        }

        return handlerState;
    }

    public static WorkshopHandlerState GetProducedItemState(
        Core.PlayFab.Structures.WorkshopPlayerData.InProductionItemInfo inProductionItem)
    {
        if (inProductionItem.ReadyTime.HasValue)
        {
            // ReadyTime is in Java-style milliseconds and is compared with server time.
            var readyTime = inProductionItem.ReadyTime.Value.ToDateTimeFromJavaMilliseconds();
            if (PlayFabCtrl.ServerTime >= readyTime)
            {
                return WorkshopHandlerState.Produced;
            }
            var catalogItem = PlayFabCatalogsCtrl.GetCatalogItem(inProductionItem.CatalogName, inProductionItem.ItemId);
            var workshopItemInfo = PlayFabWorkshopCtrl.GetWorkshopItemInfo(catalogItem);
            var remainsTimeSpan = new TimeSpan(0, 0, workshopItemInfo.TimeSeconds);
            // A remaining time longer than one full production run reports InProductionReady. With
            // TimeSeconds 600, an item due in 900 seconds is InProductionReady and one due in 300
            // seconds is InProduction.
            if (readyTime - PlayFabCtrl.ServerTime > remainsTimeSpan)
            {
                return WorkshopHandlerState.InProductionReady;
            }

            return WorkshopHandlerState.InProduction;
        }

        // Items with no ready time are reported as InProductionReady.
        return WorkshopHandlerState.InProductionReady;
    }
}

public class WorkshopSlotForLevel
{
    public WorkshopSlotForLevel(int slotIndex, int requiredLevel)
    {
        SlotIndex = slotIndex;
        RequiredLevel = requiredLevel;
    }
 
    public int SlotIndex { get; }
    public int RequiredLevel { get; }
}
