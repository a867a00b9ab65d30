/*
 * Quest state deserialized from a PlayFab JSON string, with a comparison that checks quest ids and
 * computed progress in order; two small serializable progress types sit beside it.
 */
using System;
using PlayFab.Json;
using Quests;
using UnityEngine;

namespace Core.Quests
{
    public class InGameQuestsInfo
    {
        public InGameQuest[] quests;
        public double lastGivenTime;
        public int maxQuestsCount;
        public int questStartTime;
        public int delayBetweenQuests;
        public bool isCompletedQuestGetted;
        public int[] replaceCost;
        public double lastChange;
        public int changeCount;

        public static InGameQuestsInfo Deserialize(string playFabData)
        {
            return PlayFabSimpleJson.DeserializeObject<InGameQuestsInfo>(playFabData);
        }

        /// <summary>
        /// Null other gives false; both quest arrays null or empty gives true.
        /// </summary>
        public bool IsEqualQuests(InGameQuestsInfo otherInfo)
        {
            if (otherInfo == null)
            {
                return false;
            }

            if ((otherInfo.quests == null || otherInfo.quests.Length == 0)
                && (quests == null || quests.Length == 0))
            {
                return true;
            }

            // Lifted int? comparison: one array null and the other non-empty also counts as
            // different, so past here both arrays are non-null with equal length.
            if (otherInfo.quests?.Length != quests?.Length)
            {
                return false;
            }

            for (var i = 0; i < quests.Length; i++)
            {
                if (otherInfo.quests[i].id != quests[i].id)
                {
                    return false;
                }

                // Order matters, and progress from QuestsHelper must match within float.Epsilon:
                // 0.5 against 0.5 passes, 0.5 against 0.51 fails.
                if (Mathf.Abs(
                    QuestsHelper.CalculateQuestCurrentProgress(otherInfo.quests[i]) -
                    QuestsHelper.CalculateQuestCurrentProgress(quests[i])) > float.Epsilon)
                {
                    return false;
                }
            }

            return true;
        }
    }

    [Serializable]
    public class InGameKillsQuestProgress : SimpleInGameQuestProgress
    {
        public string type;
    }

    [Serializable]
    public class SimpleInGameQuestProgress
    {
        public int value;
    }
}
