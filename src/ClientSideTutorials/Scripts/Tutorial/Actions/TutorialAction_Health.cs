/*
 * Tutorial step that holds per-object health settings. Each HealthActions entry names an object
 * and carries an immortal flag and an optional value applied when setValue is true. StartAction
 * hands each entry to ActivateGameObject in array order.
 */
using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public class TutorialAction_Health : TutorialAction
    {
        [System.Serializable]
        public struct HealthActions
        {
            public string gameObjectName;

            public bool immortal;
            public bool setValue;
            /// <summary>
            /// Only meaningful when setValue is true.
            /// </summary>
            public float value;
        }

        public HealthActions[] objects;

        public override void StartAction()
        {
            foreach (var a in objects)
            {
                ActivateGameObject(a);
            }
        }

        public void ActivateGameObject(HealthActions action)
        {
            Debug.LogError("REMOVED");
        }
    }
}
