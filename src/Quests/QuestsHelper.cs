/*
 * Static lookups over quests held by PlayFabQuestsCtrl. GetQuest finds a quest by id, and the two
 * Calculate methods read its current count and the target of its current level. Each quest kind is
 * a separate optional field, and both calculators read whichever one is set.
 */
using Core.Quests;
using SolleTia.BackEnd;
using UnityEngine;


namespace Quests{
    public class QuestsHelper : MonoBehaviour
    {
        /// <summary>
        /// Checks the progress fields in a fixed order, and the last one with a value wins: with
        /// kills 3 and wins 1 it returns 1; with none set it returns 0.
        /// </summary>
        public static float CalculateQuestCurrentProgress(InGameQuest quest){
            var totalProgress = 0;

            if (quest.progress.buildTower.HasValue)
            {
                totalProgress = quest.progress.buildTower.Value;
            }
            if (quest.progress.buyReinforcements.HasValue)
            {
                totalProgress = quest.progress.buyReinforcements.Value;
            }
            if (quest.progress.capturePoint.HasValue)
            {
                totalProgress = quest.progress.capturePoint.Value;
            }
            if (quest.progress.kills.HasValue)
            {
                totalProgress = quest.progress.kills.Value;
            }
            if (quest.progress.pickBonus.HasValue)
            {
                totalProgress = quest.progress.pickBonus.Value;
            }
            if (quest.progress.wins.HasValue)
            {
                totalProgress = quest.progress.wins.Value;
            }
            return totalProgress;
        }

        /// <summary>
        /// Reads the target of the current level, quest.levels[quest.level], so quest.level must be
        /// a valid index. The same override order applies, and the result defaults to 1 when no
        /// target is set.
        /// </summary>
        public static float CalculateQuestProgressStatus(InGameQuest quest){
            int progressStatus = 1;
            var currentLevelProgress = quest.levels[quest.level].progressStatus;
            if(currentLevelProgress.buildTower != null){
                progressStatus = currentLevelProgress.buildTower.value;
            }
            if(currentLevelProgress.buyReinforcements != null)
            {
                progressStatus = currentLevelProgress.buyReinforcements.value;
            }
            if(currentLevelProgress.capturePoint != null)
            {
                progressStatus = currentLevelProgress.capturePoint.value;
            }
            if(currentLevelProgress.kills != null)
            {
                progressStatus = currentLevelProgress.kills.value;
            }
            if(currentLevelProgress.pickBonus != null)
            {
                progressStatus = currentLevelProgress.pickBonus.value;
            }
            if(currentLevelProgress.wins != null)
            {
                progressStatus = currentLevelProgress.wins.value;
            } 
            return progressStatus;
        }

        public static InGameQuest GetQuest(string questId){
            // Returns null when the controller or its quest list is absent, so callers must handle
            // a null quest.
            if (PlayFabQuestsCtrl.Instance == null ||
                PlayFabQuestsCtrl.Instance.InGameQuestsInfo?.quests == null)
            {
                return null;
            }

            // Linear search that returns the first quest with a matching id, or null when none
            // matches.
            foreach(InGameQuest item in PlayFabQuestsCtrl.Instance.InGameQuestsInfo.quests){
                if(item.id == questId){
                    return item;
                }
            }

            return null;
        }
    }
}
