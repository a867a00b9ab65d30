/*
 * Passes only when the in-game quest list has at least one entry and its first quest is finished.
 * The controller instance and quest info are dereferenced without checks, so they must exist when
 * this is called.
 */
using SolleTia.BackEnd;

namespace Tutorial.DynamicTutorial
{
    public class QuestTutorialAdditionalCondition : DynamicTutorialAdditionalCondition
    {
        public override bool IsAbleEnter()
        {
            if (PlayFabQuestsCtrl.Instance.InGameQuestsInfo.quests == null ||
                 PlayFabQuestsCtrl.Instance.InGameQuestsInfo.quests.Length == 0 ||
                 PlayFabQuestsCtrl.Instance.InGameQuestsInfo.quests[0].IsFinished() == false)
            {
                return false;
            }
            
            return true;
        }
    }
}
