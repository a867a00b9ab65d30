/*
 * On Awake, looks up a prefab by the serialized name through SceneVisualContainer and, if one is
 * found, instantiates it as a child that keeps its prefab local offsets.
 */
using UnityEngine;
using JetBrains.Annotations;

namespace Core.Visual
{
	public class SceneVisualCreator : MonoBehaviour
	{
		[SerializeField]
		private string prefabName;
		
		[UsedImplicitly]
		protected void Awake()
		{
			GameObject visualBodyPrefab = SceneVisualContainer.GetPrefab(prefabName);
			if(visualBodyPrefab != null)
				Instantiate(visualBodyPrefab, transform, false);
		}
	}
}
