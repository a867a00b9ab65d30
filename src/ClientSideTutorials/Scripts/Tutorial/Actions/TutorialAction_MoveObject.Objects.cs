using System;
using System.Collections.Generic;
using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public partial class TutorialAction_MoveObject
    {
        /// <summary>
        /// One object to place: the object itself or its name, and a target Transform or a fixed
        /// position.
        /// </summary>
        [Serializable]
        public class MoveAction
        {
            public GameObject obj;
            public string objName;
            public Transform moveTo;
            public Vector3 moveToPos;
        }

        public List<MoveAction> objectsForMove;
    }
}
