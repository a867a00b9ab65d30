/*
 * Tutorial step for reinforcements: a flag with the list of names to equip, and a separate reset
 * flag.
 */
using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public class TutorialAction_Reinforcements : TutorialAction
    {
        public bool equipReinforcements;
        public string[] reinforcementsToEquip;

        public bool resetReinforcement;

        public override void StartAction()
        {
            Debug.LogError("REMOVEDDD");
        }
    }
}
