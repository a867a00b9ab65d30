using System.Collections.Generic;

namespace Core.AdvertisementCore
{
    /// <summary>
    /// Parameters raised for a while by a talent buff (by parameter id, the added share); they are
    /// all dropped when the user panel resets.
    /// </summary>
    public static class TalentsBuffManager
    {
        private static readonly Dictionary<string, float> affectedParameters = new Dictionary<string, float>();

        public static void ClearAllAffectedParameters()
        {
            affectedParameters.Clear();
        }
    }
}
