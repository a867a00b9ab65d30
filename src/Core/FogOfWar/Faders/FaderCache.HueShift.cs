using UnityEngine;

namespace Core.FogOfWar.Faders
{
	public partial class FaderCache
	{
		/// <summary>
		/// Hue shift handed to every cached renderer, also to ones added later; (0, 1, 1) leaves the
		/// colours as they are.
		/// </summary>
		private Vector3 currentHueShift = new Vector3(0f, 1f, 1f);
	}
}
