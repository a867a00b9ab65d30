/*
 * Holds offer cooldowns as whole-second integer fields and exposes each one as a TimeSpan, so a
 * value of 90 becomes 00:01:30.
 */
using System;
using UnityEngine;

namespace UI.UGUI.Offers
{
    public class OffersCooldowns
    {
        public Int32 commonCooldown;
        public Int32 currencyCooldown;
        public Int32 contentCooldown;
        public Int32 minerCooldown;
        public Int32 allOffersCooldown;

        public TimeSpan CommonCooldown => new TimeSpan(0, 0, 0, commonCooldown);
        public TimeSpan CurrencyCooldown => new TimeSpan(0, 0, 0, currencyCooldown);
        public TimeSpan ContentCooldown => new TimeSpan(0, 0, 0, contentCooldown);
        public TimeSpan MinerCooldown => new TimeSpan(0, 0, 0, minerCooldown);
        public TimeSpan AllOffersCooldown => new TimeSpan(0, 0, 0, allOffersCooldown);
    }
}
