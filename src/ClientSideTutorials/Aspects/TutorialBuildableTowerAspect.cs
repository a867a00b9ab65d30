using System;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.BuildableObjects;
using UnityEngine;

namespace ClientSideTutorials.Aspects
{
    /// <summary>
    /// Builds a tutorial tower on the client: creation starts with the aspect and runs for the
    /// config's CreationTime seconds, then the tower counts as fully created.
    /// </summary>
    public class TutorialBuildableTowerAspect : BaseAspect, IBuildableObjectAspect
    {
        private TutorialBuildableTowerAspectConfig Config => GetConfig<TutorialBuildableTowerAspectConfig>();

        public float CreationTime { get; private set; }
        public bool IsFullyCreated { get; private set; }
        public float TotalCreationTime { get; private set; }
        public Action OnBeginCreation { get; set; }
        public Action OnFullyCreated { get; set; }

        public override void StartAspect()
        {
            CreationTime = 0f;
            TotalCreationTime = Config.CreationTime;
            IsFullyCreated = false;
            OnBeginCreation?.Invoke();
        }

        private void Update()
        {
            if (IsFullyCreated)
                return;

            CreationTime = Mathf.Min(CreationTime + Time.deltaTime, TotalCreationTime);
            if (CreationTime >= TotalCreationTime)
            {
                IsFullyCreated = true;
                OnFullyCreated?.Invoke();
            }
        }

        public override void Release()
        {
        }
    }
}
