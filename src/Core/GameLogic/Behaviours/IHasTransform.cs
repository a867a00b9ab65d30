/*
 * Exposes a transform property with the same name as the one on MonoBehaviour.
 */
using UnityEngine;

namespace Core.GameLogic.Behaviours
{
    public interface IHasTransform
    {
        Transform transform { get; }
    }
}
