/*
 * Configures TeamDependedObjectVisualAspect with a default entry, per-team entries and two flags.
 * TeamDependendObject pairs a Team with the prefabs for it.
 */
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "TeamDependedObjectVisualAspectConfig", menuName = "Configs/AspectConfigs/VisualAspectConfigs/TeamDependedObjectVisualAspectConfig")]
    [System.Serializable]
    public class TeamDependedObjectVisualAspectConfig :
        BaseVisualAspectConfig<IVisualAspect, TeamDependedObjectVisualAspect>
    {
        [SerializeField] 
        public TeamDependendObject DefaultElement;
        
        /// <summary>
        /// Both flags are serialized and default to false.
        /// </summary>
        [SerializeField]
        public bool IsFogOfWarActive;

        [SerializeField]
        public bool IfNoTeamSpawnForLocal;

        [SerializeField]
        public TeamDependendObject[] TeamsElements;
    }

    /// <summary>
    /// One entry pairs a Team with the prefabs instantiated for it, and it is used both as
    /// DefaultElement and in the TeamsElements array.
    /// </summary>
    [System.Serializable]
    public class TeamDependendObject
    {
        [SerializeField]
        public Team Team;

        [SerializeField]
        public GameObject[] ObjectsForInstantiate;
    }
}
