using Core.GameLogic.AI;
using Core.GameLogic.Aspects.Configs.AIConfigs;
using Core.GameLogic.Aspects.ControlAspects;
using UnityEngine;

namespace ClientSideTutorials.Aspects
{
    /// <summary>
    /// Drives the owner, a tutorial unit, by the AI state machine that its config's AI control
    /// config describes; the machine runs every frame from the moment all aspects have started.
    /// </summary>
    public class TutorialAIControlAspect : AIControlAspect, ITutorialAIControlAspect
    {
        private readonly AIStateMachine stateMachine = new AIStateMachine();
        private bool isProcessing;

        private TutorialAIControlAspectConfig Config => GetConfig<TutorialAIControlAspectConfig>();

        public override void AllAspectsStarted()
        {
            base.AllAspectsStarted();

            var aiConfig = Config.AiControlConfig;
            stateMachine.Initialize(AIDifficulty.Easy, this, aiConfig.CurrentStateUpdateTime,
                aiConfig.aiStatesInfoList, aiConfig.asyncStatesList);
            stateMachine.ControlledUnit = Owner;
            stateMachine.StartProcessingAI();

            isProcessing = true;
            enabled = true;
        }

        public override void Release()
        {
            if (isProcessing)
            {
                isProcessing = false;
                stateMachine.Release();
            }

            base.Release();
        }

        private void Update()
        {
            if (isProcessing)
            {
                stateMachine.ProcessStates(Time.deltaTime);
            }
        }
    }
}
