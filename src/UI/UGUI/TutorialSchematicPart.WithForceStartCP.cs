/*
 * Passes animation events on a tutorial part to the TutorialSchematicCtrl found in its parents, to
 * report a finished part, show the finish button or start the capture-point match.
 */
using UnityEngine;

namespace UI.UGUI
{
    public class TutorialSchematicPart : MonoBehaviour
    {
        public void OnPlayed()
        {
            GetComponentInParent<TutorialSchematicCtrl>().OnPlayed(gameObject);
        }

        public void EnableExitButton()
        {
            GetComponentInParent<TutorialSchematicCtrl>().ShowFinishButton();
        }

        public void ForceStartCP()
        {
            GetComponentInParent<TutorialSchematicCtrl>().OnStartCPClick();
        }
    }
}
