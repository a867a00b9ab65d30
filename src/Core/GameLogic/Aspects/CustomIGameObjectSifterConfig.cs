/*
 * Fetches the IGameObject stored in the ProcessContext under the key held in ContextId.
 */
using Core.GameLogic.Aspects;
using UnityEngine;
using Core.GameLogic.GameObjects;

namespace Core.GameLogic.Aspects
{
    [SerializeConfigInfo("Достаёт IGameObject из контекста, согласно идентификатору")]
    public class CustomIGameObjectSifterConfig : ContextSiftterIGameObjectConfig
    {
        [SerializeField, SerializeFieldName("ContextId", "Идентификатор")] public string ContextId;

        public override IGameObject Evaluate(ProcessContext context)
        {
            // Null is the default for a missing key, so both a missing key and a stored null come
            // back as null.
            var gameObject = context.Get<IGameObject>(ContextId, null);
            if (gameObject == null)
            {
                return null;
            }

            return gameObject;
        }
    }
}
