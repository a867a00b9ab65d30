/*
 * Tutorial step with one inspector flag, removeFogOfWar, off by default.
 */
using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public class TutorialAction_FogOfWar : TutorialAction
    {
        public bool removeFogOfWar = false;

        public override void StartAction()
        {
        }
    }
}
