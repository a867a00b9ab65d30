/*
 * Per-mode match setup: team options, a preparation time that defaults to 15 seconds, and three
 * config arrays of reinforcements and air towers. ContainsInConfigs checks membership by PlayFab
 * id.
 */
using System;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameModes.TeamMode;
using UnityEngine;
using Random = System.Random;

namespace Core.GameLogic.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "InGameModeTotalConfig", menuName = "Configs/OtherConfigs/InGameModeTotalConfig")]
    public class InGameModeTotalConfig : ScriptableObject
    {
        [SerializeField]
        public TeamModeOptions TeamOptions;

        [SerializeField] 
        public float PreparingTime = 15f;
        
        [SerializeField]
        public GameObjectConfig[] SupportReinforcements;
        
        [SerializeField]
        public GameObjectConfig[] AttackReinforcements;
        
        [SerializeField]
        public GameObjectConfig[] AirTowers;

        /// <summary>
        /// Linear scan with a case-sensitive, ordinal string.Equals on PlayFabId. A null array, a
        /// null element or a null id before a match throws NullReferenceException.
        /// </summary>
        public bool ContainsInConfigs(string elementId, GameObjectConfig[] configs)
        {
            foreach (var config in configs)
            {
                if (config.PlayFabId.Equals(elementId))
                    return true;
            }

            return false;
        }
    }
}
