/*
 * Configures an affector that clears the fog of war for the team of the unit it sits on.
 * CreateAffector passes this config to a new FogRemoveAffector.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Data;
using Core.Visual;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [System.Serializable]
    [SerializeConfigInfo("Аффектор Рассеивающий весь туман войны, для команды юнита на котором весит")]
    [CreateAssetMenu(fileName = "FogRemoveAffector", menuName = "Configs/AffectorsConfigs/FogRemoveAffector")]
    public class FogRemoveAffectorConfig : AffectorConfig
    {
        /// <summary>
        /// Public flag with no inspector attributes; it is false unless set on the asset.
        /// </summary>
        public bool UseCasterTeam;
        
        protected override IAffector CreateAffector(IGameObject target)
        {
            return new FogRemoveAffector(this);
        }
    }
}
