/*
 * Spawns extra mesh objects for a gun and keeps them attached to the gun's visual root. On
 * activation, CreateMesh builds one object per configured part, but only when none exist yet. It
 * initializes any GunVisualObject found on a part with the logical gun and parents everything
 * through SetVisualRoot. The objects are shown on activation and hidden when the gun is disabled.
 * On release they go back to the factory cache and the list is emptied, so the next activation
 * builds them again.
 */
using System.Collections.Generic;
using Core.GameLogic.Behaviours;
using Core.GameLogic.Guns;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.Visual.Guns.GunMuzzleFlash
{
    public class GunMeshPart : GunVisualPartBase
    {
        [UsedImplicitly]
        public GunMeshPart(GunVisualObject gun, GunMeshPartConfig config) : base(gun, config)
        {
            meshConfig = config;
        }

        protected override void AfterChangeOwner()
        {

        }

        protected override void OnRelease()
        {
            DestroyMesh();
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            CreateMesh();
            
            foreach (var gunMesh in createdObjects)
            {
                gunMesh.CreatedObject?.gameObject.SetActive(true);
            }
        }

        protected override void OnDisableGun()
        {
            foreach (var gunMesh in createdObjects)
            {
                gunMesh.CreatedObject?.gameObject.SetActive(false);
            }
        }

        protected override void OnUpdate()
        {

        }

        protected override void OnFirePhaseChanged(Core.GameLogic.Aspects.FireAspects.FirePhase newPhase)
        {
            
        }

        public override void SetVisualRoot(IVisualTransform rooTransform)
        {
            base.SetVisualRoot(rooTransform);

            foreach (GunMesh gunMesh in createdObjects)
            {
                // A null root detaches every created object instead of leaving it under the old
                // root.
                if (rooTransform != null)
                {
                    // Each part uses its own RootName as the attach node when one is set, and
                    // otherwise uses the gun's ParentNodeName.
                    string newPath = string.IsNullOrEmpty(gunMesh.MeshOptions.RootName) ? Gun.ParentNodeName : gunMesh.MeshOptions.RootName;
                    rooTransform.AddChild((IVisualTransform)gunMesh.CreatedObject, newPath);
                }
                else
                {
                    gunMesh.CreatedObject.Parent = null;
                }
            }
        }

        private void CreateMesh()
        {
            // This guards against duplicates: OnActivate runs on every activation, but objects are
            // rebuilt only after DestroyMesh has cleared the list.
            if (createdObjects.Count > 0)
            {
                return;
            }
            
            foreach (var meshOption in meshConfig.PartsForCreate)
            {
                var meshObject = SharedSingletons.Game.Factories.GameObjectFactory.CreateObject(Owner.Position, ((IHasTransform)Owner).transform.rotation, meshOption.MeshPrefab);
                var gunVisual = meshObject.gameObject.GetComponent<GunVisualObject>();
                if (gunVisual != null)
                {
                    gunVisual.InitializeGunVisualObject(null, Gun.Gun, null);
                }
                createdObjects.Add(new GunMesh { CreatedObject = meshObject, MeshOptions = meshOption });
            }

            // This call goes through the override above, so the new objects are parented under the
            // gun's current root, or detached if that root is null.
            SetVisualRoot(Gun.RooTransform);
        }
        
        private void DestroyMesh()
        {
            foreach (var gunMesh in createdObjects)
            {
                // Objects go back to the factory cache instead of being destroyed; the Clear
                // afterwards is what lets CreateMesh run again.
                SharedSingletons.Game.Factories.GameObjectFactory.SendToCache(gunMesh.CreatedObject);
            }
            
            createdObjects.Clear();
        }

        /// <summary>
        /// Pairs each spawned object with the options it came from, so SetVisualRoot can read its
        /// RootName.
        /// </summary>
        private struct GunMesh
        {
            public GunMeshPartConfig.MeshOptions MeshOptions;
            public IVisualObject CreatedObject;
        }

        private List<GunMesh> createdObjects = new List<GunMesh>();
        private GunMeshPartConfig meshConfig;
    }
}
