/*
 * Asset config that binds the tutorial AI control aspect interface to its implementation and holds
 * one AiControlConfig reference set in the inspector.
 */
using UnityEngine;
using ClientSideTutorials.Aspects;
using Core.GameLogic.AI;
using Core.GameLogic.Aspects;

namespace Core.GameLogic.Aspects.Configs.AIConfigs
{
    [CreateAssetMenu(fileName = "TutorialAIControlAspectConfig", menuName = "Configs/AspectConfigs/AIControllerConfigs/TutorialAIControlAspectConfig")]
    [System.Serializable]
    public class TutorialAIControlAspectConfig : AspectConfigBase<ITutorialAIControlAspect, TutorialAIControlAspect>
    {
        #region SerializeFields

        /// <summary>
        /// The field is public, which Unity already serializes, so SerializeField adds nothing
        /// here.
        /// </summary>
        [SerializeField]
        public AiControlConfig AiControlConfig;
        
        #endregion
    }
}
