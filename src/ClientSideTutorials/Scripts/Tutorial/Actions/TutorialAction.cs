using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    /// <summary>
    /// One thing a tutorial step (or a trigger) does when it starts: each kind of action is a
    /// component that overrides StartAction.
    /// </summary>
    public abstract class TutorialAction : MonoBehaviour
    {
        public abstract void StartAction();
    }
}
