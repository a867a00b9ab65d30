/*
 * Serializable action config pairing a destroy type with a sifter that selects the object to
 * destroy. Use reads neither field and does not touch the process context.
 */
using System;
using Core.GameLogic.Aspects;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.GameLogic.GameObjects.Actions
{
    [Serializable]
    [SerializeConfigInfo("Уничтожает обьект. ВАЖНО: далее по цепочке обьект будет всё ещё отображаться скил-эдитором!")]
    public class DestroyObjectActionConfig : ActionConfig
    {
        /// <summary>
        /// An enum value chosen in the config; Use does not consult it.
        /// </summary>
        [SerializeField]
        public DestroyObjectActionType DestroyType;

        /// Сифтер для вытягивания обьекта который мы будем уничтожать
        [SerializeField]
        [SerializeFieldName("TargetForDestroy", "Сифтер для вытягивания обьекта который мы будем уничтожать")]
        public ContextSiftterIGameObjectConfig TargetForDestroy;

        public override void Use(ProcessContext processContext)
        {
        }
    }
}
