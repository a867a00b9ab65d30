using System;
using System.Collections.Generic;
using UnityEngine;

namespace Core.Visual
{
	/// <summary>
	/// Sits beside a renderer and names groups of its material slots. A hidden part's slots are
	/// reported by GetHidedIndexes; the fader's cached renderer rebuilds its materials on OnChange.
	/// </summary>
	[DisallowMultipleComponent]
	public class RendererParts : MonoBehaviour, IRendererParts
	{
		[Serializable]
		public class RenderPart
		{
			public string Id;
			public int[] MaterialIndexes;
		}

		[SerializeField]
		private List<RenderPart> parts = new List<RenderPart>();

		private readonly HashSet<string> hidedParts = new HashSet<string>();

		public event Action OnChange;

		public void SetRenderPartVisibility(string partId, bool hide)
		{
			var changed = hide ? hidedParts.Add(partId) : hidedParts.Remove(partId);

			// Only ids this renderer has change its materials.
			if (changed && parts.Exists(part => part.Id == partId))
			{
				OnChange?.Invoke();
			}
		}

		public void Release()
		{
			if (hidedParts.Count == 0)
			{
				return;
			}

			hidedParts.Clear();
			OnChange?.Invoke();
		}

		/// <summary>
		/// The material slots of every hidden part, each once.
		/// </summary>
		public int[] GetHidedIndexes()
		{
			var indexes = new List<int>();
			foreach (var part in parts)
			{
				if (!hidedParts.Contains(part.Id) || part.MaterialIndexes == null)
				{
					continue;
				}

				foreach (var index in part.MaterialIndexes)
				{
					if (!indexes.Contains(index))
					{
						indexes.Add(index);
					}
				}
			}

			return indexes.ToArray();
		}
	}
}
