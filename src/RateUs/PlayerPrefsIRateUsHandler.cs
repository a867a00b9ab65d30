/*
 * Reads and writes the three rate-us values through the statically imported PlayerPrefsHandler.
 * Load packs the stored values into a new RateUs. Save writes only the arguments that are given.
 */
using static Core.Client;
using JetBrains.Annotations;

namespace RateUs
{
    public class PlayerPrefsIRateUsHandler : IRateUsHandler
    {
        public RateUs Load()
        {
            return new RateUs()
            {
                BuildVersionRateUs = PlayerPrefsHandler.GetBuildVersionRateUs(),
                BlockDataShowRateUs = PlayerPrefsHandler.GetBlockDataShowRateUs(),
                CountShowRateUs = PlayerPrefsHandler.GetCountShowRateUs(),
            };
        }

        /// <summary>
        /// A null argument leaves that stored value untouched, so Save(countShowRateUs: 2) writes
        /// only the count.
        /// </summary>
        public void Save([CanBeNull] string buildVersionRateUs = null, float? blockDataShowRateUs = null, int? countShowRateUs = null)
        {
            if (buildVersionRateUs != null)
            {
                PlayerPrefsHandler.SaveBuildVersionRateUs(buildVersionRateUs);
            }

            if (blockDataShowRateUs != null)
            {
                PlayerPrefsHandler.SaveBlockDataShowRateUs(blockDataShowRateUs.Value);
            }

            if (countShowRateUs != null)
            {
                PlayerPrefsHandler.SaveCountShowRateUs(countShowRateUs.Value);
            }
        }
    }
}
