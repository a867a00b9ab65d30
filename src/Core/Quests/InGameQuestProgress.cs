/*
 * Quest progress counters for JSON exchange; each is nullable and marked so null counters are left
 * out when serialized, letting a payload carry only the counters that were set.
 */
using PlayFab.Json;

namespace Core.Quests
{
    public class InGameQuestProgress
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? wins;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? kills;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? pickBonus;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? capturePoint;
        
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? buildTower;
        
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? buyReinforcements;
    }
}
