using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public partial class TutorialAction_TutorialDescriptions
    {
        public partial class CreateDescription
        {
            /// <summary>
            /// Screen offset of the description, and the fixed world point used when no
            /// worldPoint is set.
            /// </summary>
            public Vector3 pixelOffcet;
            public Vector3 worldPos;
        }
    }
}
