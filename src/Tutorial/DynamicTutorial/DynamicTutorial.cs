using System;
using System.Linq;
using UnityEngine;

namespace Tutorial.DynamicTutorial
{
    /// <summary>
    /// Progress of one dynamic tutorial: the step last raised and whether it is done.
    /// </summary>
    [Serializable]
    public class DynamicTutorialStateInfo
    {
        public string currentStepId;
        public bool isCompleted;
    }

    /// <summary>
    /// A tutorial of steps raised one at a time by step id. It may start (its first step) only
    /// while unfinished and while all its additional conditions allow entry.
    /// </summary>
    public class DynamicTutorial : MonoBehaviour
    {
        [SerializeField] private DynamicTutorialType tutorialType;
        [SerializeField] private bool overrideAnotherTutorials;
        [SerializeField] private DynamicTutorialStep[] steps = new DynamicTutorialStep[0];
        [SerializeField] private DynamicTutorialAdditionalCondition[] conditions = new DynamicTutorialAdditionalCondition[0];

        public DynamicTutorialType Type => tutorialType;

        public DynamicTutorialStateInfo StateInfo => DynamicTutorialsController.GetState(tutorialType);

        public bool IsAbleRaiseFirstStep =>
            !StateInfo.isCompleted && steps.Length > 0 && conditions.All(condition => condition == null || condition.IsAbleEnter());

        public bool IsOverrideAnotherTutorials()
        {
            return overrideAnotherTutorials;
        }

        public void RaiseFirstStep()
        {
            if (steps.Length > 0)
            {
                // A tutorial in progress goes on from its step.
                var current = steps.FirstOrDefault(s => s != null && s.StepId == StateInfo.currentStepId);
                Raise(current != null ? current : steps[0].StepOnFirstLaunch != null ? steps[0].StepOnFirstLaunch : steps[0]);
            }
        }

        /// <summary>
        /// False when the tutorial has no such step.
        /// </summary>
        public bool RaiseStep(DynamicTutorialStepType stepType)
        {
            var step = steps.FirstOrDefault(s => s != null && s.StepIdType == stepType);
            if (step == null)
            {
                return false;
            }
            Raise(step);
            return true;
        }

        public void StopStep(DynamicTutorialStepType stepType)
        {
            foreach (var step in steps)
            {
                if (step != null && step.StepIdType == stepType && step.IsActive)
                {
                    step.ShutDown();
                }
            }
        }

        public void StopAll()
        {
            foreach (var step in steps)
            {
                if (step != null && step.IsActive)
                {
                    step.ShutDown();
                }
            }
        }

        public void Finish()
        {
            StopAll();
            StateInfo.isCompleted = true;
            DynamicTutorialsController.SaveState(tutorialType);
        }

        private void Raise(DynamicTutorialStep step)
        {
            StopAll();
            if (StateInfo.currentStepId != step.StepId)
            {
                StateInfo.currentStepId = step.StepId;
                DynamicTutorialsController.SaveState(tutorialType);
            }
            step.Raise();
        }
    }
}
