/*
 * Manages a unit's visual hierarchy: a base visual under the owner's visual root, with a skinned
 * mesh set under that base. Start builds both if they are absent. DetachVisual unhooks the mesh
 * set and keeps it as the detached set, so parts can still be removed from it. Release returns
 * only the current set to the cache. Parts are added to or removed from the current set, and
 * before/after events bracket each creation or detach.
 */
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Aspects.Configs.Visual;
using Core.GameLogic.GameObjects;
using Core.Visual;
using Core.Visual.Animations;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    public class UnitVisualAspect : BaseVisualAspect
    {
        /// <summary>
        /// Created once and reused, so later InitializeVisual calls do not rebuild it.
        /// </summary>
        private IVisualObject baseVisual = null;
        private UnitVisualAspectConfig Config => GetConfig<UnitVisualAspectConfig>();
        private SkinnedMeshUnitAnimator CurrentMeshSet { get; set; } = null;
        private SkinnedMeshUnitAnimator DetachedMeshSet { get; set; } = null;


        public override void StartAspect()
        {
            base.StartAspect();

            InitializeVisual();
        }

        public override void Release()
        {
            base.Release();

            if (CurrentMeshSet != null)
            {
                // The set is unparented before caching, so it does not stay under this unit's base
                // visual.
                CurrentMeshSet.Parent = null;
                CurrentMeshSet.SendToCache();
                CurrentMeshSet = null;
            }
            DetachedMeshSet = null;
        }
        private void InitializeVisual()
        {
            OnBeforeChangeVisual?.Invoke();
            OnBeforeCreateSomeVisual?.Invoke();

            if(baseVisual == null)
            {
                baseVisual = SharedSingletons.Game.Factories.GameObjectFactory.CreateObject(transform.position, transform.rotation, Config.BaseVisualPrefab);
                Owner.VisualRootTransform.AddChild(baseVisual);

            }

            // Forgets any previously detached set, so removing parts from it afterwards does
            // nothing.
            DetachedMeshSet = null;
            

            if (CurrentMeshSet == null)
            {
                CurrentMeshSet = SharedSingletons.Game.Factories.SkinnedMeshUnitFactory.CreateObject(baseVisual.transform.position, baseVisual.transform.rotation, Config.PlayerMeshesSetPrefab);
                baseVisual.AddChild(CurrentMeshSet);
            }
            
            // This is reached only when the factory returned null. The after-change events are
            // then not raised.
            if (CurrentMeshSet == null)
            {
                Debug.LogErrorVisuals("нет визуала - нет инициализации ёпта. А чего его нет?");
                return;
            }

            OnChangeVisual?.Invoke();
            OnCreateSomeVisual?.Invoke();
        }

        public override IVisualTransform DetachVisual()
        {
            
            if(CurrentMeshSet == null)
            {
                return null;
            }

            OnBeforeChangeVisual?.Invoke();
            OnBeforeDestroySomeVisual?.Invoke();

            // The set is unparented and moved to DetachedMeshSet. Release then does not cache it,
            // and AddVisualPart no longer reaches it.
            SkinnedMeshUnitAnimator result = CurrentMeshSet;

            CurrentMeshSet.Parent = null;
            DetachedMeshSet = CurrentMeshSet;
            CurrentMeshSet = null;

            OnChangeVisual?.Invoke();
            OnDestroySomeVisual?.Invoke();


            return result;
        }


        public override void AddVisualPart(IVisualPartConfig partConfig)
        {
            CurrentMeshSet?.AddVisualPart(partConfig);
        }

        public override void RemoveVisualPart(IVisualPartConfig partConfig)
        {
            CurrentMeshSet?.RemoveVisualPart(partConfig);
        }

        protected override void RemoveDetachedVisualPart(IVisualPartConfig partConfig)
        {
            DetachedMeshSet?.RemoveVisualPart(partConfig);
        }

        public override UnitVisualAspectConfig GetUnitVisualIfExist()
        {
            return Config;
        }
    }
}
