/*
 * Deep-copies a material array into new Material instances; a null array throws.
 */
using UnityEngine;

namespace Core.FogOfWar.Faders
{
	public static class FaderExtensions
	{
		public static Material[] CloneMaterials(this Material[] materials)
		{
			var cloned = new Material[materials.Length];
			for (var i = 0; i < materials.Length; i++)
			{
				cloned[i] = new Material(materials[i]);
			}
			return cloned;
		}
	}
}
