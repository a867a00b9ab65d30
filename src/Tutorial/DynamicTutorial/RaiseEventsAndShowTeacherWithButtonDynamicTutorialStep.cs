/*
 * Runs each configured action before the base Raise shows the teacher and wires its buttons, so
 * their effects are already in place when the teacher appears.
 */
using UnityEngine;

namespace Tutorial.DynamicTutorial
{
    public class RaiseEventsAndShowTeacherWithButtonDynamicTutorialStep : ShowTeacherWithButtonDynamicTutorialStep
    {
        [SerializeField] private TutorialOkButtonLogic[] beforeLogics;

        public override void Raise()
        {
            foreach (var logic in beforeLogics)
            {
                logic.Execute();
            }

            base.Raise();
        }
    }
}
