/*
 * Asset-creatable sifter that looks up an IGameObject in the ProcessContext by an integer id.
 */
using Core.GameLogic.Aspects;
using System;
using UnityEngine;
using Core.GameLogic.GameObjects;


namespace Core.GameLogic.Aspects
{
    [CreateAssetMenu(fileName = "EvaluateObjectConfig", menuName = "Configs/EvaluatorConfigs/EvaluateObjectConfig")]
    [SerializeConfigInfo("Получает GameObject из контекста.")]
    [Serializable]
    public class ObjectSifterConfig: ContextSiftterIGameObjectConfig
    {
        [ShowObjectId, SerializeField, SerializeFieldName("GameObject", "Возвращаемый из контекста обьект")]
        public int GameObjectId;
        
        public override IGameObject Evaluate(ProcessContext context)
        {
            // The int is turned into its decimal string to form the key, so an id of 42 reads the
            // entry stored under "42". A missing entry gives null.
            return context.Get<IGameObject>(GameObjectId.ToString(), null);
        }
    }
}
