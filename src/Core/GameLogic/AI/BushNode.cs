/*
 * Scene component that carries an occupancy flag, which code sets and reads but the inspector
 * hides.
 */
using UnityEngine;
namespace Core.GameLogic.AI
{
    public class BushNode : MonoBehaviour
    {
		[HideInInspector] public bool IsOccupied;
    }
}
