using System;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    /// <summary>
    /// Утилитарный класс для храненения хоста для конфигов аспектов для OperatorMode, сделан для того чтобы у конфига не
    /// была своя копия конфига, также можно добавить опредленные статические аспека для тестов и ремоутов конфигов
    /// </summary>
    [Serializable]
    public class AspectsConfigContainer
    {
        /// <summary>
        /// Started state that travels with the container when it is cloned.
        /// </summary>
        public bool IsStarted;
        
        [SerializeField]
        public AspectConfig AspectConfig;

        /// <summary>
        /// Shallow copy: the clone shares the same AspectConfig reference, so edits to that asset
        /// show in both.
        /// </summary>
        public AspectsConfigContainer Clone()
        {
            return new AspectsConfigContainer()
            {
                IsStarted = this.IsStarted,
                AspectConfig = this.AspectConfig,
            };
        }
    }
}
