/*
 * Tutorial step that holds gold settings: paired flags to enable or disable income over time, and
 * a setMoney flag with the money amount it applies.
 */
using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public class TutorialAction_Gold : TutorialAction
    {
        public bool enableMoneyPerTime;
        public bool disableMoneyPerTime;

        public bool setMoney;
        public int money;

        public override void StartAction()
        {
            Debug.LogError("REMOVEDDD");
        }
    }
}
