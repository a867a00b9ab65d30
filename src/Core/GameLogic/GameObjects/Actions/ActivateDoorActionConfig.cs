/*
 * Serializable action config holding a target sifter and a value id. Use leaves the process
 * context unchanged and reads neither field.
 */
using System;
using Core.GameLogic.Aspects;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.GameLogic.GameObjects.Actions
{
    [Serializable]
    public class ActivateDoorActionConfig : ActionConfig
    {
        [SerializeField] public ContextSiftterIGameObjectConfig Target;
        [SerializeField] public string ValueId;

        public override void Use(ProcessContext processContext)
        {
        }
    }
}
