/*
 * Tutorial step that forwards raise and shutdown to FriendsPanel's static events with its
 * configured tutorial type. If no handler is subscribed, nothing happens, and TransitiveRaise does
 * nothing.
 */
using UI.UGUI;
using UnityEngine;

namespace Tutorial.DynamicTutorial
{
    public class ChatSimpleTutorialStep : DynamicTutorialStep
    {
        [SerializeField] private DynamicTutorialType specificTutorialType;

        public override void Raise()
        {
            FriendsPanel.OnRaiseTutorial?.Invoke(specificTutorialType);
        }

        public override void ShutDown()
        {
            FriendsPanel.OnFinishTutorial?.Invoke(specificTutorialType);
        }

        public override void TransitiveRaise()
        {
        }
    }
}
