/*
 * Creates tutorial description popups through NGUITutorialCtrl. Each entry is anchored either to
 * the player or to a world position, with a pixel offset and orientation. The world position comes
 * from a Transform when one is assigned, or else from a fixed point. Entries with neither tracking
 * flag set are skipped.
 */
using ClientSideTutorials.Scripts.Tutorial;
using UI.UGUI;
using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public partial class TutorialAction_TutorialDescriptions : TutorialAction
    {
        [System.Serializable]
        public partial class CreateDescription
        {
            public string name;
            public string text;
            public bool trackPlayer;
            /// <summary>
            /// On by default, so an entry anchors to a world point unless trackPlayer is set or
            /// this is cleared.
            /// </summary>
            public bool trackWorldPos = true;
            public Transform worldPoint;
            public UITutorialDescription.Orientation orientation;
        }

        public CreateDescription[] create;

        public override void StartAction()
        {
            foreach(var c in create)
            {
                // trackPlayer takes precedence; with both flags set, the description follows the
                // player.
                if(c.trackPlayer)
                {
                    NGUITutorialCtrl.CreatTutorialDescriptionOnPlayer(c.name, c.text, c.pixelOffcet, c.orientation);
                }
                else if(c.trackWorldPos)
                {
                    // The Transform's position is read once when the step runs, not tracked
                    // afterwards through worldPoint.
                    NGUITutorialCtrl.CreatTutorialDescriptionWorldPos(c.name, c.text, 
                        c.pixelOffcet, c.orientation, 
                        c.worldPoint != null ? c.worldPoint.position : c.worldPos);
                }
            }
        }
    }
}
