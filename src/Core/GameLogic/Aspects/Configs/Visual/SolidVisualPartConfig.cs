/*
 * Visual part config that attaches its shown prefabs to a SkinnedMeshesSet as solid parts under
 * one named root. Like the skinned variant, it also exposes hidden objects and hidden render part
 * names for merging.
 */
using Core.Visual;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs.Visual
{
	[CreateAssetMenu(fileName = "SolidVisualPart", menuName = "Configs/Visual/SolidVisualPart", order = 0)]
	[UsedImplicitly]
	[System.Serializable]
	public class SolidVisualPartConfig : VisualPartBaseConfig
	{
		[SerializeField]
		[UsedImplicitly]
		private GameObject[] partsForShow;

		/// <summary>
		/// The header says an empty name attaches parts to Body. AddSolidPart resolves the name.
		/// </summary>
		[SerializeField]
		[Header("если пустое то добавится в Body")]
		[UsedImplicitly]
		private string rootName;
		
		[SerializeField]
		[UsedImplicitly]
		private GameObject[] partsForHide;

		[SerializeField]
		[UsedImplicitly]
		private string[] renderPartsForHide;
		public override GameObject[] PartsForShow
		{
			get { return partsForShow; }
		}

		public override GameObject[] PartsForHide
		{
			get { return partsForHide; }
		}

		public override string[] RenderPartsForHide
		{
			get { return renderPartsForHide; }
		}

		public override void AddParts(SkinnedMeshesSet toSet)
		{
			foreach (var prefab in partsForShow)
			{
				// Every prefab gets the same rootName, so all parts from one config share a single
				// attachment point.
				toSet.AddSolidPart(prefab, rootName);
			}
		}
	}
}
