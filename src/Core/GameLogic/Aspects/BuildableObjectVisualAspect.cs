/*
 * Shows an object while it is being built. StartAspect adds a looping build sound and computes the
 * scale span. Once the buildable aspect reports that creation has begun, a shell and the
 * configured prefabs are spawned. Each frame, the prefabs rise from YOffset below the object and
 * grow from StartScale toward FinishScale in step with creation progress. On full creation it
 * cleans up and switches the owner's active visual aspect to TowerVisualAspect.
 */
using Core.GameLogic.Aspects.BuildableObjects;
using Core.GameLogic.Aspects.Configs;
using Core.Visual;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
	public partial class BuildableObjectVisualAspect : BaseVisualAspect
	{
		private Core.Visual.IVisualObject shellObject;
        private IBuildableObjectAspect creatableTowerAspect;
        private bool isCreating;
        private float creationTime;
        private float creationPercantage;

		private AudioSource selfSource;

        private BuildableObjectVisualAspectConfig Config => GetConfig<BuildableObjectVisualAspectConfig>();

		public override void StartAspect()
        {
			// The source is created only once, so calling StartAspect again does not stack audio
			// components.
			if (selfSource == null)
			{
				selfSource = gameObject.AddComponent<AudioSource>();
				selfSource.spatialBlend = 2;
				selfSource.loop = true;

				selfSource.clip = Config.BuildSource;
				selfSource.outputAudioMixerGroup = Config.MixerGroup;
				selfSource.Play();
			}

			scaleDifference = Config.FinishScale - Config.StartScale;
        }
        
        public override void AllAspectsStarted()
        {
            base.AllAspectsStarted();

            creatableTowerAspect = Owner.GetActiveAspect<IBuildableObjectAspect>();
            if (creatableTowerAspect != null)
            {
                creatableTowerAspect.OnBeginCreation += OnBeginCreation;
                creatableTowerAspect.OnFullyCreated += OnFullyCreated;
            }
        }
        
        public override void Release()
        {
            base.Release();

            DestroyShell();

            if (creatableTowerAspect != null)
            {
                creatableTowerAspect.OnBeginCreation -= OnBeginCreation;
                creatableTowerAspect.OnFullyCreated -= OnFullyCreated;
            }

			Destroy(selfSource);

            // Cleared so that a later OnBeginCreation is not ignored by its re-entry guard.
            isCreating = false;
        }

        private void OnBeginCreation()
        {
            if (isCreating)
                return;

            isCreating = true;

            creationTime = creatableTowerAspect.CreationTime;
            // Reset first because GetCreationPercentage returns 1 at once when the stored value is
            // already 1 or more, which would leave a previous build at full progress.
            creationPercantage = 0f;

            creationPercantage = GetCreationPercentage();

            CreateShell();
            CreateVisualObjects(Config.ObjectsForInstantiate);

            foreach (var createdObject in CreatedObjects)
            {
                // The objects start sunk in proportion to the remaining progress. For example,
                // with YOffset 2 at 0.6 progress they sit 0.8 units below the transform.
                createdObject.transform.position = transform.position - new Vector3(0, Config.YOffset * (1 - creationPercantage), 0);
                createdObject.transform.localScale = Config.StartScale + scaleDifference * creationPercantage;
            }
        }

        private void OnFullyCreated()
        {
            isCreating = false;
            DestroyShell();
            SendToCacheCreatedObjects();

            // Swaps this aspect out for the finished tower visual. Release above has already
            // cached the build visuals.
            Owner.SetActiveAspect<IVisualAspect, TowerVisualAspect>();
        }

        private void CreateShell()
        {
            if (shellObject == null)
            {
                shellObject = SharedSingletons.Game.Factories.GameObjectFactory.CreateObject(transform.position, transform.rotation, Config.ShellObject);
                Owner.VisualRootTransform.AddChild(shellObject);
            }
        }

        private void DestroyShell()
        {
            if (shellObject != null)
            {
                shellObject.Parent = null;
                SharedSingletons.Game.Factories.GameObjectFactory.SendToCache(shellObject);
                shellObject = null;
            }
        }

        [UsedImplicitly]
        protected void Update()
        {
            if (!isCreating)
                return;

            creationPercantage = GetCreationPercentage();

            var desiredPosition = transform.position - new Vector3(0, Config.YOffset * (1 - creationPercantage), 0);
            // creationTime counts down here, and GetCreationPercentage measures progress from it.
            creationTime -= Time.deltaTime;
            foreach (var createdObject in CreatedObjects)
            {
                // The step is limited to Time.deltaTime, so the objects move toward the target at
                // no more than one unit per second instead of jumping.
                createdObject.transform.position = Vector3.MoveTowards(createdObject.transform.position,
                    desiredPosition, Time.deltaTime);
                createdObject.transform.localScale = Config.StartScale + scaleDifference * creationPercantage;
            }
        }

        /// <summary>
        /// Returns progress as elapsed over total. For example, a total of 10 with 4 left gives
        /// 0.6. Once progress reaches 1 it stays there, and a missing aspect or a non-positive
        /// total counts as already complete.
        /// </summary>
        private float GetCreationPercentage()
        {
            if (creationPercantage >= 1)
                return 1f;

            if (creatableTowerAspect == null || creatableTowerAspect.TotalCreationTime <= 0)
                return 1f;

            return Mathf.Clamp01((creatableTowerAspect.TotalCreationTime - creationTime) /
                                  creatableTowerAspect.TotalCreationTime);
        }
    }
}
