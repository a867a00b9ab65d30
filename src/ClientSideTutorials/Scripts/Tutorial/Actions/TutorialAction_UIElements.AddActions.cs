using System;
using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public partial class TutorialAction_UIElements
    {
        /// <summary>
        /// A prefab to put under the UI element named toUIElement, as a copy named elementName, at
        /// offcet from that parent.
        /// </summary>
        [Serializable]
        public struct UIElementAddAction
        {
            public GameObject prefab;
            public String toUIElement;
            public String elementName;
            public Vector3 offcet;
        }

        public UIElementAddAction[] addActions;
    }
}
