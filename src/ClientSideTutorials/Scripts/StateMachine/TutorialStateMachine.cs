/*
 * Empty MonoBehaviour component with no fields or behaviour of its own.
 */
using UnityEngine;

namespace ClientSideTutorials.Scripts.StateMachine
{
    public class TutorialStateMachine : MonoBehaviour
    {
    }
}
