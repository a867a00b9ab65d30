/*
 * Per-item workshop data: cost, instant cost, batch amount, production time, experience and an
 * optional level requirement.
 */
using System;

[Serializable]
public class WorkshopItemInfo
{
    public string Currency;
    public int Price;
    public string InstantCurrency;
    public int InstantPrice;
    public int Amount;
    public int TimeSeconds;
    public int Experience;
    public int? RequiredWorkshopLevel;
}
