/*
 * Static helpers that read offer JSON objects by dotted keys and decide whether an offer, its
 * banner or its pop-up should be shown. They also turn offer JSON into OfferUIInfo values, build
 * slot UIs from a display pattern and report offer events to metrics. Visibility runs through
 * NeedShowOffer, which banners and pop-ups both call. NeedShowOffer checks item ownership and
 * purchase limits first, and then the enable flag and run state. The sorting name is the
 * zero-padded priority followed by the id. The banner holder and the info panel use it to order
 * and name their objects.
 */
using System;
using System.Linq;
using Core.Metrica;
using Network.Purchases;
using SolleTia.BackEnd;
using SolleTia.BackEnd.Inventory;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace UI.UGUI.Offers
{
    public static class OffersConfigureHelper
    {
        private const Int32 BONUS_ROUND = 10;



        #region offers need show ?
        
        // need show offers
        public static Boolean NeedShowOffer(this JsonObject offerJson)
        {
            // Each item entry is split on ':' and every part is checked. If the player already has
            // any part as a character, gun prototype or unlockable, the offer is hidden. When
            // items is null these checks and the limit check are skipped, and only enable and an
            // "active" run state decide.
            Boolean enable = offerJson.ArrGet<Boolean>("enable");
            String state = offerJson.ArrGet<String>("run.state");

            // не возвращаем офер у которого есть оферные предметы которые у нас уже есть
            String[] offerItems = offerJson.ArrGet<String[]>("items");
            if (offerItems != null)
            {
                foreach (string itemConfig in offerItems)
                {
                    foreach (string item in itemConfig.Split(':'))
                    {
                        if (PlayFabCharacterCtrl.IsAvailableCharacter(item))
                            return false;

                        if (PlayFabInventoryGuns.ContainsPrototype(item))
                            return false;

                        if (SolleTia.BackEnd.UnlockableItemsManager.PlayerHasItem(item))
                            return false;

                        // The limit check does not depend on the part, so it gives the same answer
                        // for every part; it runs only when the offer has at least one item part.
                        if (!IsValidOfferByLimitsAndPurchases(offerJson))
                            return false;
                    }
                }
            }

            return enable && state == "active";
        }
        
        //проверяем был ли куплен офер, есть ли ограничения на кол-во покупок и не выше ли это значение 
        private static Boolean IsValidOfferByLimitsAndPurchases(JsonObject offerJson)
        {
            // Limits matter only when a purchase ticket exists for this offer id. A cyclic offer
            // with a ticket is always hidden. Otherwise the offer is hidden when boughttimes + 1
            // reaches pay.count; for example count 3 with 2 bought gives 3 >= 3. A count of zero
            // or less means no limit.
            String purchasedOffersIds = offerJson.ArrGet<String>("id");
            if (PurchaseTicketsContainer.ExistOfferTicketWithId(purchasedOffersIds))
            {
                if (offerJson.IsCyclicOffer())
                    return false;

                Int32 boughtTimes = offerJson.ArrGet<Int32>("run.boughttimes");
                Int32 maxCount = offerJson.ArrGet<Int32>("pay.count");
                if (maxCount > 0 && boughtTimes + 1 >= maxCount)
                    return false;
            }

            return true;
        }

        

        
        public static Boolean NeedShowCommonOfferPopup(this JsonObject offerJson)
        {
            // The pop-up needs to be enabled and not yet shown, and the offer itself has to pass
            // NeedShowOffer.
            Boolean popupOn = offerJson.ArrGet<Boolean>("popup.enabled");
            Boolean popupShowed = offerJson.ArrGet<Boolean>("popup.showed");


            return popupOn && !popupShowed && offerJson.NeedShowOffer();
        }

        public static Boolean NeedShowBanner(this JsonObject offerJson)
        {
            if (offerJson == null)
                return false;

            // Cyclic and adaptive offers get a banner without the NeedShowOffer check or a banner
            // path.
            if (offerJson.IsCyclicOffer())
                return true;

            if (offerJson.IsAdaptiveOffer())
                return true;

            String bannerPath = offerJson.ArrGet<String>("display.banner");
            // Other offers need a display.banner entry and have to pass NeedShowOffer.
            if (bannerPath == null)
                return false;

            
            
            return  offerJson.NeedShowOffer();
        }

        #endregion


        #region Get info from offer

        public static Int32 GetBonusValue(OfferUIInfo offerInfo)
        {
            // Percent discount relative to the new price, rounded to the nearest 10: old 150 and
            // price 99 give 51.5 / 10 = 5.15, which rounds to 5, so the result is 50.
            return Mathf.RoundToInt(((offerInfo.OldPrice - offerInfo.Price) / offerInfo.Price) * 100 / BONUS_ROUND) * BONUS_ROUND;
        }

        // оффер
        public static OfferUIHandler CreateSlotsForOffer(JsonObject offerJson, GameObject parent, GameObject prefab)
        {
            String displayPattern = offerJson.ArrGet<String>("display.pattern");
            String[] offerItems = offerJson.ArrGet<String[]>("items");
            // Builds the same priority-plus-id name that GetOfferUIInfoFromOfferJson stores in
            // NameForSorting.
            String sortingName = GetOfferNameForSorting(offerJson) + offerJson.ArrGet<String>("id");
            return CreateSlotsForOffer(displayPattern, offerItems, sortingName, parent, prefab);
        }
        
        
        public static OfferUIHandler CreateSlotsForOffer(OfferUIInfo offerInfo, GameObject parent, GameObject prefab)
        {
            return CreateSlotsForOffer(offerInfo.DisplayPattern, offerInfo.Items, offerInfo.NameForSorting, parent, prefab);
        }
        
        private static OfferUIHandler CreateSlotsForOffer(String pattern, String[] items, String sortingName, GameObject parent, GameObject prefab)
        {
            // An offer without items gets no child object, and callers receive null.
            if (items==null)
                return null;
            
            GameObject infoOfferObject = UIHelper.AddChild(parent, prefab);
            OfferUIHandler infoOfferPanel = infoOfferObject.GetComponent<OfferUIHandler>();

            // Naming the child by its sorting name lets name-based child sorting order the slots.
            infoOfferObject.name = sortingName;

            infoOfferPanel.CreateSlotsFromPattern(items, pattern);

            return infoOfferPanel;          
        }

        public static OfferUIHandler CreateSlotForItem(String itemId, GameObject parent, GameObject prefab)
        {
            // A single-slot pattern with a one-element item array; unlike the offer overloads, the
            // child is not renamed.
            String pattern = "X";

            String[] gunItemIds = { itemId };

            OfferUIHandler itemHandler = UIHelper.AddChild(parent, prefab).GetComponent<OfferUIHandler>();
            itemHandler.CreateSlotsFromPattern(gunItemIds, pattern);

            return itemHandler;
        }
        
        public static OfferUIInfo GetOfferUIInfoFromOfferJson(JsonObject offerJson)
        {
            String id = offerJson.ArrGet<String>("id");
            String type = offerJson.ArrGet<String>("type");
            String subtype = offerJson.ArrGet<String>("subtype");

            String currency = offerJson.ArrGet<String>("pay.currency");
            Int32 payCount = offerJson.ArrGet<Int32>("pay.count");
            Single price = offerJson.ArrGet<Single>("pay.price");
            Single oldPrice = offerJson.ArrGet<Single>("pay.oldprice");
            String iap = offerJson.ArrGet<String>("pay.iap");
            
            DateTime? endTime = offerJson.ArrGet<DateTime?>("run.endtime");
            Int32 boughtTimes = offerJson.ArrGet<Int32>("run.boughttimes");
            DateTime? showTime = offerJson.ArrGet<DateTime?>("run.showtime");

            String pattern = offerJson.ArrGet<String>("display.pattern");

            String banner = offerJson.ArrGet<String>("display.banner");
            
            String sortingName = GetOfferNameForSorting(offerJson);
            
            // items
            String[] items = offerJson.ArrGet<String[]>("items");

            // All fields come straight from the JSON paths read above. NameForSorting has the id
            // appended to the priority string, so offers with equal priority still get distinct
            // names.
            OfferUIInfo offerInfo = new OfferUIInfo()
            {
                // shop data
                Id = id,
                Currency = currency,
                Price = price,
                OldPrice = oldPrice,
                PayCount = payCount,
                EndTime = endTime,
                BoughtTimes = boughtTimes,
                BannerImageType = banner,
                DisplayPattern = pattern,
                NameForSorting = sortingName + id,
                ShowTime = showTime,
                IAP = iap,
                Items = items,
                Type = type,
                Subtype = subtype
            };

            return offerInfo;
        }

        public static void UpdateOfferCounters(JsonObject offerJson, OfferUIHandler offerHandler)
        {
            Int32 payCount = offerJson.ArrGet<Int32>("pay.count");
            Int32 boughtTimes = offerJson.ArrGet<Int32>("run.boughttimes");
            DateTime? endTime = offerJson.ArrGet<DateTime?>("run.endtime");

            // Only the counters and the end time are filled; the handler receives a partial struct
            // with every other field at its default.
            OfferUIInfo offerInfo = new OfferUIInfo()
            {
                PayCount = payCount,
                BoughtTimes = boughtTimes,
                EndTime = endTime,
            };

            offerHandler.UpdateCounterAndTimerEndValue(offerInfo);
        }
        
        private static String GetOfferNameForSorting(JsonObject offerJson)
        {
            // A missing priority reads as 0. The format pads to four digits: 7 gives "0007", while
            // 12345 stays five characters long.
            var sortingInfo = offerJson.ArrGet<Int32>("display.priority");
            
            // приоритет всегда есть первый символ, всегда 4 символа для хэширования
            String nameToSort = sortingInfo.ToString("0000");
            return nameToSort;
        }
        
        #endregion
        
        public static Boolean IsCyclicOffer(this JsonObject offerJson)
        {
            String type = offerJson.ArrGet<String>("type");
            // Both "currency" and "content" count as cyclic; the two checks below test each type
            // on its own.
            return type == "currency" || type == "content";
        }

        public static Boolean IsCurrencyOffer(this JsonObject offerJson)
        {
            String type = offerJson.ArrGet<String>("type");
            return type == "currency";
        }

        public static Boolean IsAdaptiveOffer(this JsonObject offerJson)
        {
            String type = offerJson.ArrGet<String>("type");
            return type == "adaptive";
        }

        public static Boolean IsContentOffer(this JsonObject offerJson)
        {
            String type = offerJson.ArrGet<String>("type");
            return type == "content";
        }

        public static ShowedOfferType GetOfferShowedType(this JsonObject offerJson)
        {
            if (offerJson == null)
                return ShowedOfferType.Unknown;

            if (offerJson.ContainsKey("type"))
            {
                String type = offerJson.ArrGet<String>("type");
                if (type == "content")
                    return ShowedOfferType.Content;

                if (type == "currency")
                    return ShowedOfferType.Currency;

                // Any type other than "content" or "currency", "adaptive" included, maps to
                // Common; a missing "type" key maps to Unknown.
                return ShowedOfferType.Common;
            }

            return ShowedOfferType.Unknown;
        }

        public static void MetricOffer(OfferUIInfo offerInfo, String offerAction)
        {
            try
            {
                // Events are reported only when both ShowTime and EndTime are set. They include
                // the seconds since the offer was shown and the seconds left, both measured
                // against server time.
                if (offerInfo.ShowTime == null)
                    return;

                if (offerInfo.EndTime != null)
                {
                    Metrica.ReportEventOffer(
                        id: offerInfo.Id,
                        price: (Int32)offerInfo.Price,
                        type: offerInfo.Type?? "",
                        subtype: offerInfo.Subtype?? "",
                        items: offerInfo.Items,
                        serverTimeSeconds: (Int32)(PlayFabCtrl.ServerTime - (DateTime)offerInfo.ShowTime).TotalSeconds,
                        remainingTimeSeconds: (Int32)((DateTime)offerInfo.EndTime - PlayFabCtrl.ServerTime).TotalSeconds,
                        status: offerAction);
                }
            }
            catch(Exception e)
            {
                // Any exception during reporting is logged and swallowed, so metrics never break
                // the caller.
                Core.Debug.LogErrorAnalytics($"AppMetrica MetricOffer: {e}");
            }
        }
        
        public static String GetTitleDescription(ShowedOfferType offerType)
        {
            // The offer type is not used; every type gets the same localized title.
            return Localization.Get("offers_limited_time_offer");
        }
    }
}
