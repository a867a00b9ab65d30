/*
 * Editor-serialized IGameObject sifter that holds a nested IGameObject sifter and a context key.
 * Its Evaluate reads neither field and returns null for every context.
 */
using Core.GameLogic.Aspects;
using UnityEngine;
using Core.GameLogic.GameObjects;

namespace Core.GameLogic.Aspects
{
    [SerializeConfigInfo("Достаёт IGameObject из контекста, согласно идентификатору")]
    public class CustomIGameObjectByObjectContextSifterConfig : ContextSiftterIGameObjectConfig
    {
        [SerializeField, SerializeFieldName("GameObject", "объект из которого будем доставать позицию")]
        public ContextSiftterIGameObjectConfig GameObjectId;

        [SerializeField, SerializeFieldName("ContextId", "Идентификатор")] public string ContextId;

        public override IGameObject Evaluate(ProcessContext context)
        {
            return null;
        }
    }
}
