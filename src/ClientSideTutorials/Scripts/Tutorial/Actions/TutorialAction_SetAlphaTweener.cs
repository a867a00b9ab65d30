/*
 * When the action starts, sets the enabled flag of every listed alpha tweener to the single
 * serialized value, turning them all on or all off.
 */
using UI.UGUI;
using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public class TutorialAction_SetAlphaTweener : TutorialAction
    {
        [SerializeField]
        AlphaTweenerReplace[] tweeners;
        [SerializeField]
        bool value;
        public override void StartAction()
        {
            foreach (var tweener in tweeners)
                tweener.enabled = value;
        }
    }
}
