/*
 * Pooled animator for skinned-mesh units. Initialize stores the SkinnedMeshesSet. Visual part,
 * visibility and release calls are passed to that set. A node-name-to-Transform dictionary is
 * rebuilt after each change, so children can be attached by node name. For pooling,
 * InitializeCache reactivates the object, ReleaseCache releases the meshes and deactivates it, and
 * SendToCache returns it to the skinned-mesh unit factory.
 */
using System.Collections.Generic;
using Core.Factories;
using UnityEngine;

namespace Core.Visual.Animations
{
    public class SkinnedMeshUnitAnimator : UnitBasicAnimator, Factories.IUseCache, GameLogic.Behaviours.IMonoBehaviour, GameLogic.Behaviours.IHasTransform, GameLogic.Behaviours.IHasInstanceID, IVisualTransform, IVisualPartReceiver
    {
        public HashSet<IVisualTransform> CildTransforms
        {
            get;
        } = new HashSet<IVisualTransform>();
        
        /// <summary>
        /// This matches ReleaseCache, which deactivates the object when it goes back to the pool.
        /// </summary>
        public CacheObjectReceiveType CacheObjectReceiveType => CacheObjectReceiveType.DisableInCache;

        public Core.FogOfWar.Faders.IFaderElement Fader => SkinnedMeshesSet.Fader;

        private IVisualTransform parent;

        public IVisualTransform Parent
        {
            get => parent;
            // The helper receives the backing field by reference, so it sets parent itself.
            set { VisualTransformHelper.SetParent(this, value, ref parent); }
        }

        protected SkinnedMeshesSet SkinnedMeshesSet;
        /// <summary>
        /// Used by AddChild to find attach nodes by name. It is rebuilt in Initialize and after
        /// each visual part is added or removed.
        /// </summary>
        private Dictionary<string, Transform> nodesDictionary = new Dictionary<string, Transform>();


        public virtual void AddVisualPart(GameLogic.Aspects.Configs.Visual.IVisualPartConfig partConfig)
        {
            // Before Initialize the mesh call does nothing, but the node dictionary is still
            // rebuilt from the current hierarchy.
            SkinnedMeshesSet?.AddVisualPart(partConfig);
            VisualTransformHelper.BuildDictionary(this, ref nodesDictionary);
        }

        public virtual void RemoveVisualPart(GameLogic.Aspects.Configs.Visual.IVisualPartConfig partConfig)
        {
            SkinnedMeshesSet?.RemoveVisualPart(partConfig);
            VisualTransformHelper.BuildDictionary(this, ref nodesDictionary);
        }

        public void Release()
        {
            SkinnedMeshesSet?.Release();
        }
        
        public void SetRenderPartVisibility(string partId, bool hide)
        {
            SkinnedMeshesSet?.SetRenderPartVisibility(partId, hide);
        }

        /// <summary>
        /// The search uses the cached node dictionary, so this only sees the hierarchy as of the
        /// last rebuild.
        /// </summary>
        public bool AddChild(IVisualTransform child, string nodeName = null, bool canAddTooRoot = true)
        {
            return VisualTransformHelper.AddChild(this, child, nodeName, canAddTooRoot, ref nodesDictionary);
        }

        public bool AddChild(IVisualTransform child, Transform targetTransform)
        {
            return VisualTransformHelper.AddChild(this, child, targetTransform, ref nodesDictionary);
        }

        public void InitializeCache()
        {
            this.gameObject.SetActive(true);
        }

        public void ReleaseCache()
        {
            // Meshes are released before the object is deactivated.
            Release();
            this.gameObject.SetActive(false);
        }

        public void Initialize(SkinnedMeshesSet skinnedMeshesSet)
        {
            SkinnedMeshesSet = skinnedMeshesSet;
            VisualTransformHelper.BuildDictionary(this, ref nodesDictionary);
        }
        
        public void SendToCache()
        {
            // Hands this instance back to the global factory pool, which calls ReleaseCache
            // through IUseCache.
            SharedSingletons.Game.Factories.SkinnedMeshUnitFactory.SendToCache(this);
        }
    }
}
