/*
 * When equipTowers is set, the tutorial step runs UGUIEquipHandler.Instance.InitAll, so the
 * handler singleton must exist at that point.
 */
using Core;
using Tutorial.UGUI;
using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public class TutorialAction_Towers : TutorialAction
    {
        public bool equipTowers;

        public override void StartAction()
        {
            
            if (equipTowers)
            {
                SelectTowers();
            }
        }

        
        private void SelectTowers()
        {
            UGUIEquipHandler.Instance.InitAll();
        }
    }
}
