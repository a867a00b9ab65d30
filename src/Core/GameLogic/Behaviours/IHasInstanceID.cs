/*
 * Exposes GetInstanceID with the same signature that Unity objects already have.
 */
using UnityEngine;

namespace Core.GameLogic.Behaviours
{
    public interface IHasInstanceID
    {
        int GetInstanceID();
    }
}
