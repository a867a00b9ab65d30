/*
 * Adds a gameObject property to the transform contract, matching the members of MonoBehaviour.
 */
using UnityEngine;

namespace Core.GameLogic.Behaviours
{
    public interface IMonoBehaviour : IHasTransform
    {
        GameObject gameObject { get; }
    }
}
