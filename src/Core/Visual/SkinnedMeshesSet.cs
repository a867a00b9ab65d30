/*
 * Builds one character visual from a SkinnedMeshesSetPrefab. The body prefab is instantiated, each
 * extra skinned part is merged into the body's skeleton, and solid parts are attached to named
 * nodes through the animator. Each part prefab maps to what was created for it, so adding it again
 * only re-shows it. Visibility is recomputed after every part change: the parts container decides
 * which prefabs stay active. Render-part ids hidden here or by the container are pushed to every
 * IRendererParts component under the body.
 */
using System.Collections.Generic;
using Core.Factories;
using Core.FogOfWar.Faders;
using Core.GameLogic.Aspects.Configs.Visual;
using Core.Visual.Animations;
using UnityEngine;

namespace Core.Visual
{
	public class SkinnedMeshesSet : IVisualPartReceiver
	{
		public SkinnedMeshesSetPrefab SetPrefab{ get;}

		public GameObject Body{ get; }
		
		public GameObject gameObject => Body; 
		
		public Transform transform => Body?.transform;

		public SkinnedMeshUnitAnimator SkinnedMeshUnitAnimator{ get; }

		public FogOfWarFader Fader{ get; } = new FogOfWarFader();
		
		/// <summary>
		/// Keyed by part prefab, BodyPrefab included; the values are the renderers created for that
		/// prefab, shown or hidden by toggling their GameObjects.
		/// </summary>
		readonly Dictionary<GameObject, Renderer[]> skinnedParts = new Dictionary<GameObject, Renderer[]>();
		/// <summary>
		/// Part prefab to the single instance AddSolidPart created for it.
		/// </summary>
		readonly Dictionary<GameObject, GameObject> solidParts = new Dictionary<GameObject, GameObject>();
		
		/// <summary>
		/// Render-part ids hidden through SetRenderPartVisibility; they are reapplied on every
		/// visibility update and cleared by Release.
		/// </summary>
		readonly HashSet<string> hidedRenderPartIds = new HashSet<string>();
		
		private readonly VisualPartContaier partsContainer;
		
		public SkinnedMeshesSet(SkinnedMeshesSetPrefab setPrefab, Transform parent)
		{
			SetPrefab = setPrefab;
			partsContainer = new VisualPartContaier(setPrefab);
			// Without a body, Body and SkinnedMeshUnitAnimator stay null and no parts are created.
			if (SetPrefab.BodyPrefab == null)
			{
				Debug.LogError("Missed BodyPrefab!");
				return;
			}

			if (parent != null)
			{
				Body = Object.Instantiate(SetPrefab.BodyPrefab, parent, false);
			}
			else
			{
				Body = Object.Instantiate(SetPrefab.BodyPrefab);
			}

			this.SkinnedMeshUnitAnimator = Body.AddComponent<SkinnedMeshUnitAnimator>();
			
			Renderer[] renderers = Body.GetComponentsInChildren<Renderer>(true);
			// The body is recorded under BodyPrefab, so UpdatePartsVisibility can toggle it like
			// any other part.
			skinnedParts.Add(SetPrefab.BodyPrefab, renderers);
			
			this.Fader.AddRenderers(renderers);
			
			foreach (var otherPartPrefab in SetPrefab.OtherPartPrefabs)
			{
				InjectSkinnedPart(otherPartPrefab);
			}

			// The animator is initialized only after the body and every extra part are in place.
			this.SkinnedMeshUnitAnimator.Initialize(this);
		}
		

		/// <summary>
		/// Order: release renderer parts and drop local hidden ids, empty the container, recompute
		/// visibility against the emptied container, then reset the fader.
		/// </summary>
		public void Release()
		{
			ReleaseRenderParts();
			partsContainer.Release();
			UpdatePartsVisibility();
			
			Fader.Reset();
		}

		/// <summary>
		/// The config is given this set as its part receiver, then registered in the container
		/// before visibility is recomputed.
		/// </summary>
		public virtual void AddVisualPart(IVisualPartConfig partConfig)
		{
			partConfig.AddParts(this);
			partsContainer.AddVisualPart(partConfig);
			
			UpdatePartsVisibility();
		}

		/// <summary>
		/// Created objects are kept; removal only changes what the container reports as visible.
		/// </summary>
		public virtual void RemoveVisualPart(IVisualPartConfig partConfig)
		{
			partsContainer.RemoveVisualPart(partConfig);
			UpdatePartsVisibility();
		}

		private void UpdatePartsVisibility()
		{
			foreach (var partPrefab in skinnedParts.Keys)
			{
				SetSkinedPartVisibility(partPrefab, partsContainer.IsVisible(partPrefab)); 
			}

			foreach (var partPrefab in solidParts.Keys)
			{
				SetSolidPartVisibility(partPrefab, partsContainer.IsVisible(partPrefab));
			}
            
            ForceUpdateHidedRenderParts();
		}

        /// <summary>
        /// hide true adds the id and false removes it; if the state would not change, nothing is
        /// sent. The change goes to every IRendererParts component under the body, inactive ones
        /// included.
        /// </summary>
        public void SetRenderPartVisibility(string partId, bool hide)
        {
            if (hide)
            {
                if (hidedRenderPartIds.Contains(partId))
                    return;
                hidedRenderPartIds.Add(partId);
            }
            else
            {
                if (!hidedRenderPartIds.Contains(partId))
                    return;
			    hidedRenderPartIds.Remove(partId);
            }

            IRendererParts[] parts = Body.GetComponentsInChildren<IRendererParts>(true);
		    if(parts == null || parts.Length == 0)
                return;

            foreach (var part in parts)
            {
                part.SetRenderPartVisibility(partId, hide);
            }
		}

        private void ForceUpdateHidedRenderParts()
        {
            // Only hides: ids from both sets are re-sent as hidden, and nothing is re-shown here.
            if(hidedRenderPartIds.Count <= 0 && partsContainer.HidedRenderParts.Count <= 0)
                return;

            IRendererParts[] parts = Body.GetComponentsInChildren<IRendererParts>(true);
		    if(parts == null || parts.Length == 0)
                return;

            foreach (var part in hidedRenderPartIds)
            {
                foreach (var rendererParts in parts)
                {
                    rendererParts.SetRenderPartVisibility(part, true);
                }
            }

            foreach (var part in partsContainer.HidedRenderParts)
            {
                foreach (var rendererParts in parts)
                {
                    rendererParts.SetRenderPartVisibility(part, true);
                }
            }
        }

        private void ReleaseRenderParts()
        {
            hidedRenderPartIds.Clear();
            IRendererParts[] parts = Body.GetComponentsInChildren<IRendererParts>(true);
            if(parts == null || parts.Length == 0)
                return;
            
            foreach (var part in parts)
            {
                part.Release();
            }
        }

		public bool InjectSkinnedPart(GameObject partPrefab)
		{
			if (!ValidatePrefab(partPrefab))
				return false;

			// A repeated prefab is not instantiated again; it is just made visible and counts as
			// success.
			if (skinnedParts.ContainsKey(partPrefab))
			{
				Debug.LogVisuals("This skined Part already added!" + partPrefab.name);
				SetSkinedPartVisibility(partPrefab, true);
				return true;
			}

			Renderer[] renderers = SkinnedMeshBuildHelper.InjectObjectToHierarchy(partPrefab, Body.transform);
			this.Fader.AddRenderers(renderers);

			skinnedParts.Add(partPrefab, renderers);
			return true;
		}

		public bool AddSolidPart(GameObject partPrefab, string rootName)
		{
			if (!ValidatePrefab(partPrefab))
				return false;

			if (solidParts.ContainsKey(partPrefab))
			{
				Debug.LogVisuals("This solid Part already added!" + partPrefab.name);
				SetSolidPartVisibility(partPrefab, true);
				return true;
			}

			// An empty name attaches at the body root; otherwise the first descendant with that
			// name is used, inactive ones included.
			var targetTransform = string.IsNullOrEmpty(rootName) ? Body.transform : SkinnedMeshBuildHelper.FindDescendentTransform(Body.transform, rootName);
			if (targetTransform == null)
			{
				Debug.LogErrorVisuals("Can't find root transform? with name: " + rootName);
				return false;
			}

			// Created at the node's world pose through the game's object factory, then handed to
			// the animator to attach under that node.
			var newObject = SharedSingletons.Game.Factories.GameObjectFactory.CreateObject(targetTransform.position, targetTransform.rotation, partPrefab);
			
			SkinnedMeshUnitAnimator.AddChild(newObject, targetTransform);
			solidParts.Add(partPrefab, newObject.gameObject);

			return true;
		}
			
		private void SetSkinedPartVisibility(GameObject partPrefab, bool isVisible)
		{
			if (!skinnedParts.ContainsKey(partPrefab))
				return;

			var renderers = skinnedParts[partPrefab];
			if (renderers == null || renderers.Length == 0)
				return;

			foreach (var renderer in renderers)
			{
				if (renderer != null)
					renderer.gameObject.SetActive(isVisible);
			}
		}
		
		private void SetSolidPartVisibility(GameObject partPrefab, bool isVisible)
		{
			if (!solidParts.ContainsKey(partPrefab))
				return;

			solidParts[partPrefab]?.SetActive(isVisible);
		}
		
		private bool ValidatePrefab(GameObject partPrefab)
		{
			if (partPrefab == null)
			{
				Debug.LogErrorVisuals("Missed Body Part!");
				return false;
			}

			return true;
		}

		public void InjectOtherSet(SkinnedMeshesSetPrefab otherSet)
		{
			new System.NotImplementedException("Implement InjectOtherSet");
		} 
	}
}
