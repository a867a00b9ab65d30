/*
 * Base game mode asset that links a MatchType to the mode's prefab and its equip filter. The death
 * match and water defence configs extend it.
 */
using System;
using Core.Matchmaking;
using UnityEngine;

namespace Core.GameLogic.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "GameModeContainer", menuName = "Configs/OtherConfigs")]
    public class GameModeConfig : ScriptableObject
    {
        [SerializeField] 
        public MatchType MatchType;
        
        [SerializeField] 
        public GameObject ModePrefab;

        [SerializeField] 
        public GameModeEquipFilter EquipFilter;
    }
}
