/*
 * Tutorial step for in-game warning messages. Each TutorialWarningMessage pairs a text with a
 * time, and flags sit alongside for clearing or removing predefined messages. The flags are
 * checked before the message list.
 */
using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public class TutorialAction_InGameWarnings : TutorialAction
    {
        [System.Serializable]
        public struct TutorialWarningMessage
        {
            public string text;
            public float time;
        }

        public bool  removePredefinedMessages;
        public bool clear;
        public TutorialWarningMessage[] messages;

        public override void StartAction()
        {
            if(removePredefinedMessages){}
            
            if(clear){}
            
            // A null messages array ends the step early, after both flags have been checked.
            if (messages == null)
                return;

            foreach(var message in messages)
            {
            }
        }
    }
}
