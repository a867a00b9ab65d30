/*
 * Adds a MeshFilter and MeshRenderer carrying the configured area mesh and material, with the
 * renderer disabled, and removes them again on Release.
 */
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    public class BuildableTowersAreaVisualAspect : BaseVisualAspect
    {
        private BuildableTowersAreaVisualConfig Config => GetConfig<BuildableTowersAreaVisualConfig>();

        private MeshFilter meshFilter;
        private MeshRenderer meshRenderer;

        public override void StartAspect()
        {
            base.StartAspect();
            
            // Components from an earlier start are destroyed immediately, so GetOrAddComponent
            // below cannot pick up the stale ones.
            ClearMeshComponents();
            meshFilter = gameObject.GetOrAddComponent<MeshFilter>();
            meshFilter.mesh = Config.AreaMesh;
            meshRenderer = gameObject.GetOrAddComponent<MeshRenderer>();
            meshRenderer.sharedMaterial = Config.AreaMaterial;
            meshRenderer.enabled = false;
        }

        public override void Release()
        {
            base.Release();
            ClearMeshComponents();
        }

        /// <summary>
        /// DestroyImmediate rather than Destroy, because Destroy is deferred to the end of the
        /// frame and would leave the old components in place when they are re-added at once.
        /// </summary>
        private void ClearMeshComponents()
        {
            if (meshRenderer != null)
            {
                DestroyImmediate(meshRenderer);
            }

            if (meshFilter != null)
            {
                DestroyImmediate(meshFilter);
            }
        }
    }
}
