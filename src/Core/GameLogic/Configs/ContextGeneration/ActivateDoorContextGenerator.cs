/*
 * Context generator whose GenerateContext returns null rather than a dictionary for any input,
 * with or without a game object. Callers must handle that null before reading entries.
 */
using System;
using System.Collections.Generic;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Configs.ContextGeneration
{
    [Serializable]
    [CreateAssetMenu(fileName = "ActivateDoorContextGenerator", menuName = "Configs/ContextGenerators/ActivateDoorContextGenerator")]
    public class ActivateDoorContextGenerator: ContextGenerator
    {
        [SerializeField]
        private string objectName;
        [SerializeField]
        private GameObjectConfig objectConfig;//цель которая должна активировать
        [SerializeField]
        private string valueName;
        [SerializeField]
        private bool value;
        public override Dictionary<string, object> GenerateContext(IGameObject iGameObject = null)
        {
            return  null;
        }
    }
}
