/*
 * Runs as a MonoBehaviour that owns the purchasable-item container. Each frame, it picks up
 * purchase tickets held by the Free or PurchasableItemExchange owners that name a target item. The
 * static methods go through the single instance set in Awake. A ready ticket is claimed, with its
 * owner set to PurchasableItemExchange and its id recorded as in progress. It is then handled in
 * one of three ways: an unlock through UnlockableItemsManager for non-catalog items, a
 * cloud-script exchange for real-money items, or a virtual-currency purchase otherwise. Each path
 * ends in CompleteTicket, FaileTicket or FreeExchangeTicket, which release the claim; the first
 * two also raise BuyCallBack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Network.Purchases.PurchaseManagers;
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using UI.UGUI;
using UnityEngine;


namespace Network.Purchases.PurchaseManagers
{
    public class PurchasableItemsManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy; every static member dereferences it, so they need
        /// a live component.
        /// </summary>
        private static PurchasableItemsManager instance;
        /// <summary>
        /// Reports success and the target item id, with "" when the id is null.
        /// </summary>
        public static event Action<bool, string> BuyCallBack;

        private readonly PurchasableItemInfoContainer purchasableItems = new PurchasableItemInfoContainer();

        private readonly PurchaseTicket.ProcessOwner[] myProcessOwners = {
            PurchaseTicket.ProcessOwner.Free,
            PurchaseTicket.ProcessOwner.PurchasableItemExchange
        };

        /// <summary>
        /// Ids of tickets with an async step still pending; this keeps Update from starting the
        /// same ticket again before its callback arrives.
        /// </summary>
        private readonly HashSet<string> ticketsInProgress = new HashSet<string>();


        public static bool IsPurchasableItem(string itemId)
        {
            return instance.purchasableItems.ContainsKey(itemId);
        }

        public static bool PlayerHasItem(string itemId)
        {
            // Catalog items count as owned when they are in the PlayFab inventory, and all other
            // items are checked through UnlockableItemsManager.
            if (PlayFabCatalogsCtrl.FindCatalogItem(itemId) != null)
                return PlayFabInventoryCtrl.GetItemById(itemId) != null;
            return UnlockableItemsManager.PlayerHasItem(itemId);
        }

        public static bool IsRealMoneyBuyableItem(string itemId)
        {
            // The && short-circuits, so the indexer is never reached for an unknown id.
            return IsPurchasableItem(itemId) && instance.purchasableItems[itemId].Currency.IsRealMoney();
        }

        public static PurchasableItemInfo GetPurchasableItemInfo(string itemId)
        {
            return instance.purchasableItems.GetPurchasableItemInfo(itemId);
        }

        public static string GetLocalizedPrice(string itemId)
        {
            if (IsPurchasableItem(itemId))
            {
                return instance.purchasableItems[itemId].GetPriceLocalizedString();
            }
            return "";
        }

        #region Buy and Exchange

        [UsedImplicitly]
        private void Update()
        {
            UpdateLoop();
        }

        private void UpdateLoop()
        {
            // Exits cheaply on frames with no tickets at all.
            if (!PurchaseTicketsContainer.HasTickets())
                return;

            var myTickets = PurchaseTicketsContainer.GeTickets(myProcessOwners);
            foreach (var ticket in myTickets)
            {
                var myTicket = ticket;
                // Tickets without a target item are plain purchases and are left to other
                // processors.
                if (!string.IsNullOrEmpty(myTicket.ExternalData.PurchasableItemData.TargetItemId) && TicketReadyForExhange(myTicket))
                {
                    StartExchange(myTicket);
                }
            }
        }

        private bool TicketReadyForExhange(PurchaseTicket ticket)
        {
            if (!myProcessOwners.Contains(ticket.CurrentOwner)) // Не мой тикет
                return false;
            if (ticket.ExternalData.PurchasableItemData.IsCompleted) // Обмен уже выполнен
                return false;
            if (ticket.ExternalData.PurchaserData.IsPurchaseItem &&
                (!ticket.ExternalData.PurchaserData.IsCompleted ||
                 !ticket.ExternalData.PlayfabValidateData.IsCompleted)) // Тикет покупки не валидирован
                return false;
            // Обмен в процессе выполнения
            if (ticketsInProgress.Contains(ticket.TicketId))
                return false;
            return true;
        }

        private void StartExchange(PurchaseTicket ticket)
        {
            // Claims the ticket before any async call. UpdateTicket stores the new owner, and the
            // in-progress set blocks a restart on later frames.
            ticket.ExternalData.PurchasableItemData.IsCompleted = false;
            ticket.CurrentOwner = PurchaseTicket.ProcessOwner.PurchasableItemExchange;
            PurchaseTicketsContainer.UpdateTicket(ticket);
            ticketsInProgress.Add(ticket.TicketId);

            // Items missing from the PlayFab catalog are unlockables; catalog items split into
            // real-money exchange and virtual-currency purchase.
            if (PlayFabCatalogsCtrl.FindCatalogItem(ticket.ExternalData.PurchasableItemData.TargetItemId) == null)
            {
                UnlockItem(ticket);
            }
            else if (IsRealMoneyBuyableItem(ticket.ExternalData.PurchasableItemData.TargetItemId))
            {
                ExchangeItem(ticket);
            }
            else
            {
                BuyItemForVirtualCurrency(ticket);
            }
        }

        private void UnlockItem(PurchaseTicket ticket)
        {
            var purchaseInfo = purchasableItems.GetPurchasableItemInfo(ticket.ExternalData.PurchasableItemData.TargetItemId);
            if (purchaseInfo == null)
            {
                FaileTicket(ticket);
                return;
            }
            // A failed funds check fails the ticket at once; PlayerHasMoney has already shown the
            // insufficient-funds window.
            if (!PlayerHasMoney((int)purchaseInfo.Price, purchaseInfo.Currency))
            {
                FaileTicket(ticket);
                return;
            }
            void OnBuyCallback(bool result, string unlockedItemId)
            {
                if (result)
                    CompleteTicket(ticket);
                else
                    FaileTicket(ticket);
            }
            // The local callback captures this ticket, so the async result completes or fails the
            // same ticket that was claimed.
            UnlockableItemsManager.PayForUnlockItemWithId(ticket.ExternalData.PurchasableItemData.TargetItemId, OnBuyCallback, (int)purchaseInfo.Price);
        }

        private void BuyItemForVirtualCurrency(PurchaseTicket ticket)
        {
            var purchaseInfo = purchasableItems.GetPurchasableItemInfo(ticket.ExternalData.PurchasableItemData.TargetItemId);
            // StartExchange only routes here when this lookup succeeded, so catalogItem is
            // non-null.
            var catalogItem = PlayFabCatalogsCtrl.FindCatalogItem(ticket.ExternalData.PurchasableItemData.TargetItemId);

            if (purchaseInfo == null)
            {
                FaileTicket(ticket);
                return;
            }
            if (!PlayerHasMoney((int)purchaseInfo.Price, purchaseInfo.Currency))
            {
                FaileTicket(ticket);
                return;
            }
            void OnBuyCallback(bool result, List<ItemInstance> itemInstances, PlayFab.PlayFabError playFabError)
            {
                if (result)
                    CompleteTicket(ticket);
                else
                    FaileTicket(ticket);
            }
            PlayFabPurchaseCtrl.PurchaseCallBack callback = OnBuyCallback;
            PlayFabPurchaseCtrl.PurchaseItem(catalogItem, callback);
        }

        private void ExchangeItem(PurchaseTicket ticket)
        {
            var fromItemId = ticket.ExternalData.PurchaserData.ItemIdForPurchase;
            var toItemId = ticket.ExternalData.PurchasableItemData.TargetItemId;
            var request = new ExecuteCloudScriptRequest();
            request.FunctionName = "grantBoughtItem";
            request.FunctionParameter = new {
                fromItemId,
                toItemId,
            };
            request.SpecificRevision = 847;

            // An "OK" status refreshes the inventory, then completes the ticket. "ERROR" logs
            // messageValue and fails it. Any other status, a null result or a parse exception also
            // fails it.
            void SuccessCallback(ExecuteCloudScriptResult result)
            {
                try
                {
                    if (result.FunctionResult != null)
                    {
                        var jsonObject = result.FunctionResult as PlayFab.Json.JsonObject;
                        var status = jsonObject?["status"] as string;
                        switch (status)
                        {
                            case "OK":
                                PlayFabInventoryCtrl.UpdateInventory();
                                CompleteTicket(ticket);
                                break;
                            case "ERROR":
                                Debug.LogError($"PurchasableItemsManager error: {jsonObject["messageValue"]}");
                                FaileTicket(ticket);
                                break;
                            default:
                                FaileTicket(ticket);
                                break;
                        }
                    }
                    else FaileTicket(ticket);
                }
                catch (Exception e)
                {
                    Debug.LogError($"PurchasableItemsManager error parse: {result?.FunctionResult} || {e}");
                    FaileTicket(ticket);
                }
            }

            // A transport or API failure frees the ticket without an error mark; since it is still
            // not completed, a later frame picks it up and retries the exchange.
            void FailureCallback(PlayFab.PlayFabError error)
            {
                Debug.LogError($"PurchasableItemsManager PlayFabError: {error?.GenerateErrorReport()}");
                FreeExchangeTicket(ticket);
            }

            PlayFab.PlayFabClientAPI.ExecuteCloudScript(request, SuccessCallback, FailureCallback);
        }

        /// <summary>
        /// Marks the exchange done, returns the ticket to Free, and drops the item from the
        /// container so it is no longer offered for sale.
        /// </summary>
        private void CompleteTicket(PurchaseTicket ticket)
        {
            ticketsInProgress.Remove(ticket.TicketId);
            ticket.ExternalData.PurchasableItemData.IsCompleted = true;
            ticket.CurrentOwner = PurchaseTicket.ProcessOwner.Free;
            PurchaseTicketsContainer.UpdateTicket(ticket);
            purchasableItems.TryRemovePurchasableItemInfo(ticket.ExternalData.PurchasableItemData.TargetItemId);
            BuyCallBack?.Invoke(true, (ticket.ExternalData.PurchasableItemData.TargetItemId ?? ""));
        }

        /// <summary>
        /// Releases the claim without setting IsCompleted or raising BuyCallBack, which leaves the
        /// ticket eligible for another attempt.
        /// </summary>
        private void FreeExchangeTicket(PurchaseTicket ticket)
        {
            ticketsInProgress.Remove(ticket.TicketId);
            ticket.CurrentOwner = PurchaseTicket.ProcessOwner.Free;
            PurchaseTicketsContainer.UpdateTicket(ticket);
        }

        /// <summary>
        /// FreeWithError is the state SmartPurchasableItemManager's coroutine closes with a failure
        /// callback.
        /// </summary>
        private void FaileTicket(PurchaseTicket ticket)
        {
            ticketsInProgress.Remove(ticket.TicketId);
            ticket.CurrentOwner = PurchaseTicket.ProcessOwner.FreeWithError;
            PurchaseTicketsContainer.UpdateTicket(ticket);
            BuyCallBack?.Invoke(false, (ticket.ExternalData.PurchasableItemData.TargetItemId ?? ""));
        }

        #endregion


        #region Unity Methodss

        [UsedImplicitly]
        private void Awake()
        {
            instance = this;
            purchasableItems.Initialize();
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            purchasableItems.Release();
            // Cleared only when still pointing at this object, so a newer instance stays
            // registered.
            if (instance == this)
                instance = null;
        }

        #endregion

        private bool PlayerHasMoney(int price, string currency)
        {
            if (price > PlayFabUserInfoCtrl.GetCurrency(currency))
            {
                // Passes the shortfall as a negative number; a balance of 100 against a price of
                // 250 gives -150.
                NotificationViewManager.ShowInsufficientFundsWindow(PlayFabUserInfoCtrl.GetCurrency(currency) - price, InsufficientFundsWindowType.Money);
                return false;
            }
            return true;
        }
    }
}
