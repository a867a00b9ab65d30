/*
 * Builds a miner's view data from PlayFab catalog items. The constructor parses the catalog item's
 * CustomData JSON into PlayFabMinerSettings. It then looks up the regular and discount purchase
 * bundles and the per-day bundle through PlayFabCatalogsCtrl and copies their currencies and
 * real-money prices. The overload with an ItemInstance adds the expiration and the next-part date
 * of an owned miner. DiscountMiner switches the Get accessors between regular and discount values,
 * and the timing properties compare stored dates with PlayFabCtrl.ServerTime on every read.
 */
namespace UI.UGUI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using JetBrains.Annotations;
    using Network.Purchases;
    using SolleTia.BackEnd;
    using PlayFab;
    using PlayFab.ClientModels;
    using PlayFab.Json;
    using UnityEngine;

    [Serializable]
    public struct CurrencyInfo
    {
        public string CurrencyName;

        public uint CurrencyCount;

        /// <summary>
        /// Daily count times days, for example 50 * 30 = 1500. The result is uint, and overflow
        /// wraps unless checked arithmetic is enabled.
        /// </summary>
        public uint GetCurrencyForAllTimeCount(uint lifeTimeDays)
        {
            return this.CurrencyCount * lifeTimeDays;
        }
    }

    [Serializable]
    public class PlayFabMinerSettings
    {
        /// <summary>
        /// ItemIssue names the per-day bundle; IAPBundle and DiscountInap name the regular and
        /// discount purchase bundles. Each is given by catalog and item id.
        /// </summary>
        public ItemIssueSettings ItemIssue;
        public ItemIssueSettings IAPBundle;
        public ItemIssueSettings DiscountInap;
        /// <summary>
        /// Reference price for the Benefit percentages and the old-price display.
        /// </summary>
        public float OriginalPrice;
        [CanBeNull] public string Name;

        [Serializable]
        public class ItemIssueSettings
        {
            public string Catalog;
            public string ItemId;
        }
    }

    public class MinerUIInfo
    {
        private const int BONUS_ROUND = 10; // Bonus must be divided into 10
        /// <summary>
        /// Turns UsagePeriod seconds into whole days by integer division: 2592000 gives 30, and
        /// 2600000 also gives 30.
        /// </summary>
        private const int SECONDS_IN_ONE_DAY = 86400;

        /// <summary>
        /// Filled from the first currency of the regular and discount bundles. They stay 0 or null
        /// when a bundle or its currencies are missing.
        /// </summary>
        public uint CurrencyInstantCount;
        public string CurrencyInstantName;
        public uint CurrencyDiscountInstantCount;
        public string CurrencyDiscountInstantName;

        public CurrencyInfo[] CurrenciesPerDay;

        private PlayFabMinerSettings minerSettings;

        /// <summary>
        /// Each read fetches the current server time, so the properties below change as time
        /// passes.
        /// </summary>
        private DateTime GrantMinersServerTime => PlayFabCtrl.ServerTime;

        public bool DiscountMiner { get; set; }

        public string GetIAP()
        {
            if (!this.DiscountMiner)
            {
                return this.IAP;
            }

            return this.DiscountIAP;
        }

        public float GetBuyPrice()
        {
            if (!this.DiscountMiner)
            {
                return this.BuyPrice;
            }

            return this.BuyDiscountPrice;
        }

        public int GetBenefit()
        {
            if (!this.DiscountMiner)
            {
                return this.Benefit;
            }

            return this.DiscountBenefit;
        }

        public uint GetCurrencyInstantCount()
        {
            if (!this.DiscountMiner)
            {
                return this.CurrencyInstantCount;
            }

            return this.CurrencyDiscountInstantCount;
        }

        public string GetCurrencyInstantName()
        {
            if (!this.DiscountMiner)
            {
                return this.CurrencyInstantName;
            }

            return this.CurrencyDiscountInstantName;
        }

        public string Id { get; }

        private string IAP { get; }
        
        private string DiscountIAP { get; }

        private float BuyPrice { get; }

        private float BuyDiscountPrice { get; }

        /// <summary>
        /// Saving against the original price as a percentage rounded to the nearest ten. With
        /// original 10 and buy 7: 3/7*100 = 42.86, divided by 10 gives 4.286, rounded to 4, times
        /// 10 gives 40.
        /// </summary>
        private int Benefit => Mathf.RoundToInt((float) (this.minerSettings.OriginalPrice - this.BuyPrice) / this.BuyPrice * 100f / BONUS_ROUND) * BONUS_ROUND;

        private int DiscountBenefit => Mathf.RoundToInt((float) (this.minerSettings.OriginalPrice - this.BuyDiscountPrice) / this.BuyDiscountPrice * 100f / BONUS_ROUND) * BONUS_ROUND;

        [CanBeNull]
        public string NameLocalizationKey => this.minerSettings.Name;

        public float OriginalPrice => this.minerSettings.OriginalPrice;

        public bool IsActiveMiner => PlayFabInventoryCtrl.ConstainsItemId(this.Id);

        /// <summary>
        ///     Is miner in slot or maybe added to player after server update
        /// </summary>
        public bool IsMinerActivated => this.NextPartDate != null;

        /// <summary>
        /// True only when a next-part date exists and lies strictly before the server time.
        /// </summary>
        public bool IsNextPartReady()
        {
            if (this.NextPartDate == null)
            {
                return false;
            }

            return this.NextPartDate.Value < this.GrantMinersServerTime;
        }

        public bool IsPlayerMissedReward
        {
            get
            {
                if (!this.IsNextPartReady())
                {
                    return false;
                }

                if (this.NextPartDate != null)
                {
                    // Counts as missed only when more than a full day has passed since the part
                    // became ready, for example 30 hours gives 1.25 days and true.
                    return (this.GrantMinersServerTime - this.NextPartDate.Value).TotalDays > 1;
                }

                return false;
            }
        }

        /// <summary>
        /// Progress through a one-day window. With 6 hours left: 6/24*100 = 25, ceiling 25, result
        /// 75. With any fraction left the ceiling keeps it at 99 or below, so 100 comes only from
        /// IsNextPartReady.
        /// </summary>
        public int NextPartProgressPercent
        {
            get
            {
                if (this.IsNextPartReady())
                {
                    return 100;
                }

                if (this.NextPartDate == null)
                {
                    return 0;
                }

                var timeDiff = (float) (this.NextPartDate.Value - this.GrantMinersServerTime).TotalMilliseconds;
                var day = (float) new TimeSpan(1, 0, 0, 0).TotalMilliseconds;
                return Mathf.Clamp(100 - Mathf.CeilToInt(timeDiff / day * 100), 0, 100);
            }
        }

        [CanBeNull] public DateTime? NextPartDate { get; }

        public TimeSpan NextPartWithServerTimeDifference
        {
            get
            {
                // Counts down to whichever comes first, the next part or the end time; both must
                // have values for .Value to succeed.
                DateTime nextDate = this.NextPartDate.Value < this.EndTime.Value ? this.NextPartDate.Value : this.EndTime.Value;
                var days = (int) (this.GrantMinersServerTime - nextDate).TotalDays;

                if (nextDate > this.GrantMinersServerTime)
                {
                    return nextDate - this.GrantMinersServerTime;
                }

                // A past target is rolled forward by whole days. For a target 1.5 days ago, days
                // is 1, and target + 2 days - now is 0.5 days.
                return nextDate.AddDays(days + 1) - this.GrantMinersServerTime;
            }
        }

        public MinerViewMode MinerViewMode { get; }
        public uint LifeTimeDays { get; }
        [CanBeNull] public DateTime? EndTime { get; }
        /// <summary>
        /// True with two or more daily currencies; the UI reads only the first two.
        /// </summary>
        public bool HasSecondCurency => this.CurrenciesPerDay.Length > 1;

        public MinerUIInfo(CatalogItem catalogItem, MinerViewMode mode)
        {
            this.Id = catalogItem.ItemId;
            this.MinerViewMode = mode;
            
            // Without a usage period, LifeTimeDays stays 0.
            if (catalogItem.Consumable.UsagePeriod != null)
            {
                this.LifeTimeDays = catalogItem.Consumable.UsagePeriod.Value / SECONDS_IN_ONE_DAY;
            }

            // The JSON must yield ItemIssue, IAPBundle and DiscountInap, because their ItemId and
            // Catalog are read directly.
            this.minerSettings = PlayFabSimpleJson.DeserializeObject<PlayFabMinerSettings>(catalogItem.CustomData);
            this.IAP = this.minerSettings.IAPBundle.ItemId;
            this.DiscountIAP = this.minerSettings.DiscountInap.ItemId;

            var activeItem = PlayFabCatalogsCtrl.GetCatalogItem(this.minerSettings.IAPBundle.Catalog, this.IAP);
            // The name is always assigned, or null when nothing is found. The count is assigned
            // only when a name is found, so it otherwise keeps its value of 0.
            this.ExtractCurrenciesDataFromBundle(activeItem, out this.CurrencyInstantName, ref this.CurrencyInstantCount);

            var discountActiveItem = PlayFabCatalogsCtrl.GetCatalogItem(this.minerSettings.DiscountInap.Catalog, this.DiscountIAP);
            this.ExtractCurrenciesDataFromBundle(discountActiveItem, out this.CurrencyDiscountInstantName, ref this.CurrencyDiscountInstantCount);

            // The price is 0 when the bundle is not found in the catalog.
            this.BuyPrice = activeItem != null ? activeItem.GetRealMoneyPrice() : 0f;
            this.BuyDiscountPrice = discountActiveItem != null ? discountActiveItem.GetRealMoneyPrice() : 0f;

            // Issue this miner part
            var dayBundle = PlayFabCatalogsCtrl.GetCatalogItem(this.minerSettings.ItemIssue.Catalog, this.minerSettings.ItemIssue.ItemId);

            // The array has one slot per bundled currency, filled in the dictionary's enumeration
            // order, so index 0 is the first key enumerated.
            this.CurrenciesPerDay = new CurrencyInfo[dayBundle.Bundle.BundledVirtualCurrencies.Count];

            var index = 0;
            foreach (KeyValuePair<string, uint> bundle in dayBundle.Bundle.BundledVirtualCurrencies)
            {
                var currencyName = bundle.Key;
                var currencyCount = bundle.Value;

                this.CurrenciesPerDay[index++] = new CurrencyInfo
                {
                    CurrencyName = currencyName,
                    CurrencyCount = currencyCount
                };
            }
        }

        /// <summary>
        /// For an owned miner, adds the expiration and the stored next-part date to the catalog
        /// data.
        /// </summary>
        public MinerUIInfo(CatalogItem catalogItem, MinerViewMode mode, ItemInstance itemInstance) : this(catalogItem, mode)
        {
            // Without an instance, EndTime and NextPartDate stay null, so IsMinerActivated is
            // false.
            if (itemInstance == null)
            {
                return;
            }

            this.EndTime = itemInstance.Expiration;

            if (itemInstance.CustomData == null)
            {
                return;
            }

            if (itemInstance.CustomData.ContainsKey("DateOfReceiptOfPart"))
            {
                // The stored value is parsed as a long and converted by
                // ToDateTimeFromJavaMilliseconds; long.Parse throws on non-numeric text.
                var ticks = long.Parse(itemInstance.CustomData["DateOfReceiptOfPart"]);
                this.NextPartDate = PlayFabUtilities.ToDateTimeFromJavaMilliseconds(ticks);
            }
        }

        private void ExtractCurrenciesDataFromBundle(CatalogItem bundle, out string currencyName, ref uint currencyCount)
        {
            // The null-conditional chain gives a null name when the item, its Bundle or its
            // currencies are missing, or when there are no keys. Only the first currency is used.
            currencyName = bundle?.Bundle?.BundledVirtualCurrencies?.Keys.FirstOrDefault();

            if (currencyName == null)
            {
                return;
            }

            currencyCount = bundle.Bundle.BundledVirtualCurrencies[currencyName];
        }
    }
}
