/*
 * Shows or hides a tutorial pointer arrow. Showing it activates the cursor, sets its rotation and,
 * if the cursor carries a PositionTweenerReplace, restarts that tween between the configured from
 * and to positions for the configured duration. Hiding it only deactivates the cursor.
 */
using UI.UGUI;
using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public partial class TutorialAction_MovingArrow : TutorialAction
    {
        [System.Serializable]
        public partial class ArrowSettings
        {
           public GameObject cursor;
           /// <summary>
           /// Passed straight to the tween's duration when the arrow is shown.
           /// </summary>
           public float duration;
        }

        public ArrowSettings arrow;

        public bool activate;
        public bool deactivate;

        public override void StartAction()
        {
            // Activate runs before deactivate, so with both flags set the arrow ends up hidden.
            if (activate)
            {
                ActivateMovingArrow(true);
            }
            if (deactivate)
            {
                ActivateMovingArrow(false);
            }
        }

        private void ActivateMovingArrow(bool active)
        {
            // Without arrow settings or a cursor object the step quietly does nothing.
            if (arrow == null || arrow.cursor == null)
                return;

            arrow.cursor.SetActive(active);

            // Hiding skips the rotation and tween setup below.
            if (!active)
                return;

            arrow.cursor.transform.localEulerAngles = arrow.rotation;

            var replace = arrow.cursor.GetComponent<PositionTweenerReplace>();

            // The tween is optional; without it the arrow is shown in place with only its rotation
            // applied.
            if (replace == null)
                return;

            replace.from = arrow.fromPosition;
            replace.to = arrow.toPosition;
            replace.duration = arrow.duration;
            replace.Play(true);
        }
    }
}
