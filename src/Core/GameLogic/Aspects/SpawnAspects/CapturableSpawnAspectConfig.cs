/*
 * Editor asset listing spawn rules for the capturable spawn aspect. Each rule names an object
 * config, the ForeTeams list, the capture events that spawn and destroy the object, and two flags,
 * SingletonObject and CoppyTeam. Nothing here reads the rules.
 */
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.GameLogic.Aspects.SpawnAspects
{
    [CreateAssetMenu(fileName = "CapturableSpawnAspect", menuName = "Configs/AspectConfigs/Spawners/CapturableSpawnAspect")]
    [System.Serializable]
    public class CapturableSpawnAspectConfig : AspectConfigBase<ICapturableSpawnAspect, CapturableSpawnAspect>
    {
        [SerializeField]
        public SpawnRule[] SpawnRules;
       
        [System.Serializable]
        public enum CaptureEvents
        {
            /// <summary>
            /// Because None is 0, it is the value of any rule event left unset.
            /// </summary>
            None = 0,
            OnCapture = 10,
            OnLost = 20,
        }

        [System.Serializable]
        public struct SpawnRule
        {
            public GameObjectConfig ObjectForSpawn;
            public Team[] ForeTeams;
            public CaptureEvents SpawnEvent;
            public CaptureEvents DestroyEvent;
            public bool SingletonObject;
            public bool CoppyTeam;
        }
    }
}
