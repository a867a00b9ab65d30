/*
 * Visual part config that injects each shown prefab into a SkinnedMeshesSet as a skinned part. It
 * exposes its hidden objects and hidden render part names so that VisualPartContaier can merge
 * them with other configs.
 */
using Core.Visual;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs.Visual
{
	[CreateAssetMenu(fileName = "SkinedVisualPart", menuName = "Configs/Visual/SkinedVisualPart", order = 0)]
	[UsedImplicitly]
	[System.Serializable]
	public class SkinedVisualPartConfig : VisualPartBaseConfig
	{
		[SerializeField]
		[UsedImplicitly]
		private GameObject[] partsForShow;		
		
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
			// Prefabs are injected in array order, and an empty array leaves toSet unchanged.
			foreach (var prefab in partsForShow)
			{
				toSet.InjectSkinnedPart(prefab);
			}
		}
	}
}
