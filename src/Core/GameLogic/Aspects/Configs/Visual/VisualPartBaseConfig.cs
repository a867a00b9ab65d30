/*
 * Defines the abstract visual part config and a container that merges active configs over a base
 * set of prefabs. VisualPartContaier keeps configs in a list and rebuilds its enabled, disabled
 * and hidden-render sets from scratch after every add, remove or release. Hiding beats showing: a
 * part hidden by any active config stays off, even if it is a base part or another config shows
 * it.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Visual;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs.Visual
{
	public abstract class VisualPartBaseConfig : UnionConfig, IVisualPartConfig
	{
		
		abstract public GameObject[] PartsForShow { get; }
		abstract public GameObject[] PartsForHide { get; }
		abstract public string[] RenderPartsForHide { get; }
		abstract public void AddParts(SkinnedMeshesSet toSet);
	}
	
	public class VisualPartContaier
	{
		/// <summary>
		/// Returns the live set, which UpdateParts clears and refills, so a held reference sees
		/// later changes.
		/// </summary>
		public HashSet<string> HidedRenderParts
		{
			get { return hidedRenderParts; }
		}

		private readonly HashSet<GameObject> baseParts = new HashSet<GameObject>();
		private readonly List<IVisualPartConfig> configs = new List<IVisualPartConfig>();

		private readonly HashSet<GameObject> enabledParts = new HashSet<GameObject>();
		private readonly HashSet<GameObject> disabledParts = new HashSet<GameObject>();
		private readonly HashSet<string> hidedRenderParts = new HashSet<string>();

		/// <summary>
		/// The body prefab is always added to the base parts. OtherPartPrefabs may be null or
		/// empty.
		/// </summary>
		public VisualPartContaier(SkinnedMeshesSetPrefab baseSet)
		{
			baseParts.Add(baseSet.BodyPrefab);
			if (baseSet.OtherPartPrefabs != null && baseSet.OtherPartPrefabs.Length > 0)
			{
				foreach (var prefab in baseSet.OtherPartPrefabs)
				{
					baseParts.Add(prefab);
				}
			}
		}

		public bool IsVisible(GameObject part)
		{
			return enabledParts.Contains(part);
		}
		
		public void AddVisualPart(IVisualPartConfig config)
		{
			configs.Add(config);
			UpdateParts();
		}

		public void RemoveVisualPart(IVisualPartConfig config)
		{
			// List.Remove drops only the first match, so a config added twice stays active until
			// it is removed twice.
			configs.Remove(config);
			UpdateParts();
		}

		public void Release()
		{
			configs.Clear();
			UpdateParts();
		}

		private void UpdateParts()
		{
			// Example: base parts {Body, Head} and one config that hides Head and shows Helmet
			// give disabled {Head} and enabled {Body, Helmet}.
			disabledParts.Clear();
			enabledParts.Clear();
			hidedRenderParts.Clear();
			
			
			foreach (var config in configs)
			{
				foreach (var part in config.PartsForHide)
				{
					disabledParts.Add(part);
				}
				foreach (var part in config.RenderPartsForHide)
				{
					hidedRenderParts.Add(part);
				}
			}
			
			foreach (var part in baseParts)
			{
				if (disabledParts.Contains(part) == false)
				{
					enabledParts.Add(part);
				}
			}
			
			// Shown parts are checked against the complete disabled set, so this pass must run
			// after every config's hides are collected.
			foreach (var config in configs)
			{
				foreach (var part in config.PartsForShow)
				{
					if (disabledParts.Contains(part) == false)
					{
						enabledParts.Add(part);
					}
				}
			}
		}
	}
}
