/*
 * Base for tutorial steps. It holds Inspector settings that the controller and subclasses read,
 * such as whether the step may speak again after a wait offset, and which objects belong to its
 * transitive phase. Subclasses implement Raise, ShutDown and TransitiveRaise and set IsActive
 * themselves.
 */
using UnityEngine;

namespace Tutorial.DynamicTutorial
{
    public abstract class DynamicTutorialStep : MonoBehaviour
    {
        [SerializeField] protected DynamicTutorialStepType stepId;
        [Header("Speach Again Info")]
        [SerializeField] private bool canBeSpeachAgain = false;
        /// <summary>
        /// Default wait is 3600, read through WaitToBecomeSpeachOffset.
        /// </summary>
        [SerializeField] private float waitToBecomeSpeachOffset = 3600f;
        [Header("Transitive Info")] [SerializeField]
        protected bool canBeTransitive = false;
        [SerializeField] protected GameObject[] transitiveAdditinalObjects;
        [SerializeField] protected string[] transitiveAdditinalObjectsNames;

        /// <summary>
        /// This is the enum member's name, so a member Foo yields "Foo".
        /// </summary>
        public string StepId => stepId.ToString();
        public DynamicTutorialStepType StepIdType => stepId;
        public bool IsActive { get; protected set; }

        /// <summary>
        /// Public and serialized so it can be assigned in the Inspector, and also exposed read-only
        /// through StepOnFirstLaunch.
        /// </summary>
        [SerializeField] public DynamicTutorialStep stepOnFirstLaunch;
        public DynamicTutorialStep StepOnFirstLaunch => stepOnFirstLaunch;
        public bool CanBeSpeachAgain => canBeSpeachAgain;
        public float WaitToBecomeSpeachOffset => waitToBecomeSpeachOffset;
        public bool CanBeTransitive => canBeTransitive;

        public abstract void Raise();
        public abstract void ShutDown();
        public abstract void TransitiveRaise();
    }
}
