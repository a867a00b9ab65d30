/*
 * Asset-creatable sifter that returns the IGameObject kept in the ProcessContext under the string
 * key GameObjectId, or null when no such entry exists.
 */
using Core.GameLogic.Aspects;
using System;
using UnityEngine;
using Core.GameLogic.GameObjects;

namespace Core.GameLogic.Aspects
{
    [CreateAssetMenu(fileName = "EvaluateObjectByIdConfig", menuName = "Configs/EvaluatorConfigs/ObjectSifterByIdConfig")]
    [SerializeConfigInfo("Получает GameObject из контекста.")]
    [Serializable]
    public class ObjectSifterByIdConfig : ContextSiftterIGameObjectConfig
    {
        [SerializeField, SerializeFieldName("GameObjectId", "Возвращаемый из контекста обьект")]
        public string GameObjectId;
        
        public override IGameObject Evaluate(ProcessContext context)
        {
            // The string field is used as the key exactly as entered, unlike ObjectSifterConfig,
            // which formats an int.
            return context.Get<IGameObject>(GameObjectId, null);
        }
    }
}
