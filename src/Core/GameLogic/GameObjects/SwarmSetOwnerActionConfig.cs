/*
 * Action config that names two subjects through context sifters, one for the swarm and one for its
 * owner, plus actions to run afterwards. Use performs no work on the context.
 */
using System;
using UnityEngine;
using Core.ComplexValue;
using Core.GameLogic.Aspects;

namespace Core.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("Desctiption action")]
    public class SwarmSetOwnerActionConfig : ActionConfig
    {
        [SerializeField]
        public ContextSiftterIGameObjectConfig SwarmSubject;

        [SerializeField]
        public ContextSiftterIGameObjectConfig OwnerSubject;
        
        [SerializeField]
        [ObjectIsCreated(false)]
        [SerializeFieldName("Post Create Actions", "Действия после выполнения")]
        public ActionConfig[] PostCreateActions;

        public override void Use(ProcessContext context)
        {
        }
    }
}
