/*
 * Holds a quest as JSON-shaped data: id, title and description translation fields, optional
 * conditions, an array of levels with per-kind targets and rewards, the current level index and
 * the player's progress counters. IsFinished reads the targets of levels[level] and checks each
 * progress counter that is present against the target of the same kind. A quest is finished only
 * when every tracked counter has reached its goal.
 */
using System;
using PlayFab.Json;

namespace Core.Quests
{
    [Serializable]
    public class InGameQuest
    {
        public string id;

        public string translationTitle;
        public string translationDesc;

        /// <summary>
        /// Marked to be left out of the JSON when null, so a quest without conditions is written
        /// without this key.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public InGameQuestConditions conditions;
        
        public InGameQuestLevel[] levels;
        /// <summary>
        /// Index into levels that IsFinished uses directly, so it must lie in 0..levels.Length-1 or
        /// the lookup throws.
        /// </summary>
        public int level;

        public InGameQuestProgress progress;

        /// <summary>
        /// Counters that are null are skipped, and with none set the result stays true; e.g. kills
        /// at 7 against a target of 10 gives false even when wins is met.
        /// </summary>
        public bool IsFinished()
        {		 	
            var isFinished = true;

            var status = levels[level].progressStatus;

            if (progress.buildTower != null)
            {
                isFinished = isFinished && (progress.buildTower.Value >= status.buildTower.value);
            }

            if (progress.buyReinforcements != null)
            {
                isFinished = isFinished && (progress.buyReinforcements.Value >= status.buyReinforcements.value);
            }

            if (progress.capturePoint != null)
            {
                isFinished = isFinished && (progress.capturePoint.Value >= status.capturePoint.value);
            }

            if (progress.kills != null)
            {
                isFinished = isFinished && (progress.kills.Value >= status.kills.value);
            }

            if (progress.pickBonus != null)
            {
                isFinished = isFinished && (progress.pickBonus.Value >= status.pickBonus.value);
            }

            if (progress.wins != null)
            {
                isFinished = isFinished && (progress.wins.Value >= status.wins.value);
            }

            return isFinished;
        }
    }
	
    [Serializable]
    public class InGameQuestConditions
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? level;
    }
	
    [Serializable]
    public class InGameQuestLevel
    {
        public InGameQuestLevelProgressStatus progressStatus;
        public InGameQuestReward[] reward;
    }
	
    [Serializable]
    public class InGameQuestLevelProgressStatus
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public SimpleInGameQuestProgress wins;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public InGameKillsQuestProgress kills;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public SimpleInGameQuestProgress pickBonus;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public SimpleInGameQuestProgress capturePoint;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public SimpleInGameQuestProgress buildTower;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public SimpleInGameQuestProgress buyReinforcements;
    }
}
