/*
 * Extension helpers for the workshop UI. They order item handlers in the hierarchy, group handler
 * states into the checks the UI asks for, and switch or price per-state buttons in a
 * WorkShopButtonsInfo array. The state checks are plain comparisons, and the button helpers skip
 * null entries.
 */
using System.Collections.Generic;
using UI.UGUI;
using UnityEngine;

public static class WorkshopExtensions
{
    public static void SortWorkshopUIHandlers(this GameObject root)
    {
        // The true argument includes inactive handlers, and the result also includes a handler on
        // root itself; with none or one there is nothing to order.
        var children = root?.GetComponentsInChildren<WorkshopItemUIHandler>(true);
        if (children == null || children.Length <= 1)
        {
            return;
        }
        var childList = new List<WorkshopItemUIHandler>(children);
        childList.Sort(WorkshopItemHandlersComparer);

        // After sorting, each handler's sibling index is set to its position, so the visible order
        // follows the comparer.
        for (var i = 0; i < childList.Count; i++)
        {
            childList[i].transform.SetSiblingIndex(i);
        }
    }

    /// <summary>
    /// Puts ContentLocked handlers after every other state, and orders handlers within each group
    /// by ordinal Id comparison. For example, unlocked "b", locked "a" and unlocked "c" end up as
    /// b, c, a.
    /// </summary>
    private static int WorkshopItemHandlersComparer(WorkshopItemUIHandler char1, WorkshopItemUIHandler char2)
    {
        if (char1.State == WorkshopHandlerState.ContentLocked && char2.State == WorkshopHandlerState.ContentLocked)
        {
            return string.CompareOrdinal(char1.Id, char2.Id);
        }
        if (char1.State == WorkshopHandlerState.ContentLocked)
        {
            return 1;
        }
        if (char2.State == WorkshopHandlerState.ContentLocked)
        {
            return -1;
        }
        return string.CompareOrdinal(char1.Id, char2.Id);
    }

    /// <summary>
    /// SlotLocked and Empty also count as not unlocked, so this is not the negation of
    /// IsContentLocked.
    /// </summary>
    public static bool IsContentUnlocked(this WorkshopHandlerState state)
    {
        return state != WorkshopHandlerState.Empty 
               && state != WorkshopHandlerState.SlotLocked
               && state != WorkshopHandlerState.ContentLocked;
    }

    public static bool IsContentLocked(this WorkshopHandlerState state)
    {
        return state == WorkshopHandlerState.ContentLocked;
    }

    /// <summary>
    /// Only Empty and SlotLocked slots go without a graphic; ContentLocked items still get one.
    /// </summary>
    public static bool NeedGraphic(this WorkshopHandlerState state)
    {
        return state != WorkshopHandlerState.Empty 
               && state != WorkshopHandlerState.SlotLocked;
    }

    /// <summary>
    /// Timer and price are shown for the two production states and for ReadyForProduction.
    /// </summary>
    public static bool NeedTimerAndPrice(this WorkshopHandlerState state)
    {
        return state == WorkshopHandlerState.InProduction 
               || state == WorkshopHandlerState.ReadyForProduction 
               || state == WorkshopHandlerState.InProductionReady;
    }

    public static bool InProduction(this WorkshopHandlerState state)
    {
        return state == WorkshopHandlerState.InProduction;
    }

    public static bool InProductionReady(this WorkshopHandlerState state)
    {
        return state == WorkshopHandlerState.InProductionReady;
    }

    public static bool Produced(this WorkshopHandlerState state)
    {
        return state == WorkshopHandlerState.Produced;
    }

    public static bool IsChipsOption(this WorkshopShowOption option)
    {
        return option == WorkshopShowOption.Chips;
    }

    public static bool IsResourcesOption(this WorkshopShowOption option)
    {
        return option == WorkshopShowOption.Resources;
    }

    /// <summary>
    /// Enables every button whose state matches and leaves the others as they are.
    /// </summary>
    public static void EnableButtonForState(this WorkShopButtonsInfo[] buttonsInfo, WorkshopHandlerState handlerState)
    {
        foreach (var buttonInfo in buttonsInfo)
        {
            if (buttonInfo == null || buttonInfo.HandlerState != handlerState)
            {
                continue;
            }
            buttonInfo.EnableButton(true);
        }
    }

    public static void DisableAllButtons(this WorkShopButtonsInfo[] buttonsInfo)
    {
        foreach (var buttonInfo in buttonsInfo)
        {
            buttonInfo?.EnableButton(false);
        }
    }

    /// <summary>
    /// Unlike EnableButtonForState, this gives the price only to the first matching button.
    /// </summary>
    public static void SetPriceForState(this WorkShopButtonsInfo[] buttonsInfo, WorkshopHandlerState handlerState, string currency, int price)
    {
        foreach (var buttonInfo in buttonsInfo)
        {
            if (buttonInfo == null || buttonInfo.HandlerState != handlerState)
            {
                continue;
            }

            buttonInfo.SetPrice(currency, price);
            return;
        }
    }
}
