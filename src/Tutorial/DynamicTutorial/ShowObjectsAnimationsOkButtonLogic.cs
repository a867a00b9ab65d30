/*
 * After timeToStart, through the shared coroutine controller, restarts the named animation on
 * every loaded GameObject whose name matches.
 */
using System.Linq;
using static Core.SharedSingletons;
using UnityEngine;

namespace Tutorial.DynamicTutorial
{
    public class ShowObjectsAnimationsOkButtonLogic : TutorialOkButtonLogic
    {
        [SerializeField] private string objectsName;
        [SerializeField] private string animationsName;
        [SerializeField] private float timeToStart;

        public override void Execute()
        {
            CoroutinesController.StartSimpleTimeOffsetCoroutine(StartAnimations, timeToStart);
        }

        private void StartAnimations()
        {
            // FindObjectsOfTypeAll also returns inactive objects, so matches that are currently
            // hidden are animated too.
            foreach (var obj in Resources.FindObjectsOfTypeAll<GameObject>().Where(obj => obj.name == objectsName))
            {
                // Layer -1 with normalized time 0 plays the state from its beginning. Objects
                // without an Animator are passed over through the null-conditional call.
                obj.GetComponent<Animator>()?.Play(animationsName, -1, 0f);
            }
        }
    }
}
