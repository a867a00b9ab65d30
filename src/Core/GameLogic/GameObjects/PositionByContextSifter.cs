/*
 * Asset-creatable sifter that returns the Vector3 stored in the context under ContextId, passing
 * Vector3.zero as the default value to context.Get.
 */
using System;
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [Serializable]
    [CreateAssetMenu(fileName = "EvaluateObjectPositionByContextConfig", menuName = "Configs/EvaluatorConfigs/EvaluateObjectPositionByContextConfig")]
    [SerializeConfigInfo("Получает позицию из контекста.")]
    public class PositionByContextSifter : ContextSiftterVector3Config
    {
        /// <summary>
        /// Key used for the context lookup; it is serialized so the editor asset can set it.
        /// </summary>
        [SerializeField, SerializeFieldName("ContextId", "Идентификатор")] public string ContextId;

        public override Vector3 Evaluate(ProcessContext context)
        {
            return context.Get(ContextId, Vector3.zero);
        }
    }
}
