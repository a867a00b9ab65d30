/*
 * Serializable body prefab plus extra part prefabs; InstantiateTo builds a SkinnedMeshesSet from
 * it.
 */
using System;
using Core.GameLogic.Behaviours;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.Visual
{
	[Serializable]
	public struct SkinnedMeshesSetPrefab : IHasInstanceID
	{
		[UsedImplicitly][SerializeField]
		public GameObject BodyPrefab;
		
		[SerializeField, UsedImplicitly]
		public GameObject[] OtherPartPrefabs;

		public SkinnedMeshesSet InstantiateTo(Transform parent)
		{
			return new SkinnedMeshesSet(this, parent);
		}

		public int GetInstanceID()
		{
			// Concatenates the ids as text and hashes the result, e.g. body 12 with parts 34 and
			// 56 gives "123456"; null parts add nothing.
			string combinedInt = BodyPrefab.GetInstanceID().ToString();
			for (int i = 0; i < OtherPartPrefabs.Length; i++)
			{
				combinedInt += OtherPartPrefabs[i]?.GetInstanceID();
			}
			
			return combinedInt.GetHashCode();
		}
	}
}
