using UnityEngine;

namespace ClientSideTutorials.Scripts.GameStateChecker
{
    /// <summary>
    /// Base of the tutorial tasks that a scene object can hold, e.g. the task of leaving the game.
    /// </summary>
    public abstract class AbstractTutorialTask : MonoBehaviour
    {
    }
}
