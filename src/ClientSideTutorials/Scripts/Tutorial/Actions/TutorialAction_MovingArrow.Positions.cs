using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public partial class TutorialAction_MovingArrow
    {
        public partial class ArrowSettings
        {
            /// <summary>
            /// Local euler angles of the cursor, and the two ends of its position tween.
            /// </summary>
            public Vector3 rotation;
            public Vector3 fromPosition;
            public Vector3 toPosition;
        }
    }
}
