/*
 * Base component for a single action that a tutorial step runs through Execute.
 */
using UnityEngine;

namespace Tutorial.DynamicTutorial
{
    public abstract class TutorialOkButtonLogic : MonoBehaviour
    {
        public abstract void Execute();
    }
}
