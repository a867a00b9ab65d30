/*
 * Context sifter whose Evaluate returns Vector3.zero for every context and reads nothing from the
 * context it receives.
 */
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [SerializeConfigInfo("Достаёт позицию IGameObject из контекста, согласно идентификатору")]
    public class CustomPositionObjectByObjectContextSifterConfig : ContextSiftterVector3Config
    {
        public override Vector3 Evaluate(ProcessContext context)
        {
            return Vector3.zero;
        }
    }
}
