/*
 * Serializable action config that holds the sifters for the source config and the owner, plus the
 * actions to run once the object exists. Use does not read these fields.
 */
using System;
using Core.GameLogic.Aspects;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.GameLogic.GameObjects.Actions
{
    [Serializable]
    [SerializeConfigInfo("Конфиг, который берётся экшеном, собздающим объекты по переданномой в контекст информации")]
    [ItsCreateIGameObject]
    public class CreateObjectByIdActionConfig : ActionConfig
    {
        /// Сифтер для вытягивания конфига, по которому создаётся объект
        [SerializeField]
        [SerializeFieldName("TargetConfig", "Сифтер для вытягивания конфига, по которому создаётся объект")]
        public ContextSiftterCustomIGameObjectElement TargetConfig;

        /// <summary>
        /// Resolves an object from the process context as a game-object config, like the other
        /// sifters here.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("Owner", "Сифтер, из которого берётся овнер")]
        public ContextSiftterIGameObjectConfig Owner;

        /// <summary>
        /// Marked ObjectIsCreated, like PostCreateActions in the morph config.
        /// </summary>
        [SerializeField]
        [ObjectIsCreated]
        [SerializeFieldName("ActionConfigs", "Список действий, которые выполнятся по созданию объекта")]
        public ActionConfig[] ActionConfigs;


        public override void Use(ProcessContext processContext)
        {
           
        }
    }
}
