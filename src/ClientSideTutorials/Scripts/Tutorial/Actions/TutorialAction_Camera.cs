/*
 * Tutorial step for camera settings. Paired flags switch player mode and tactic mode on or off, a
 * look-at target can be aimed at directly or instantly, and constraint flags sit beside a private
 * field that holds a GameObject.
 */
using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public class TutorialAction_Camera : TutorialAction
    {
        public bool enablePlayerMode;
        public bool disablePlayerMode;

        public bool enableTacticMode;
        public bool disableTacticMode;

        public bool lookAt = false;
        public bool instantLookAt = false;
        public Transform lookAtPoint;

        public bool removeConstaint = false;
        public bool restoreConstaint = false;
        /// <summary>
        /// Private and not serialized, so any value set here lives only in this component instance.
        /// </summary>
        private GameObject _savedConstrain;

        public override void StartAction()
        {
        }
    }
}
