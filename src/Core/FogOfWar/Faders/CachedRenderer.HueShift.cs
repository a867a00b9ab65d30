using UnityEngine;

namespace Core.FogOfWar.Faders
{
	public partial class CachedRenderer
	{
		/// <summary>
		/// (hue angle, saturation, value) given to the material sets; (0, 1, 1) leaves the colours
		/// as they are.
		/// </summary>
		private Vector3 currentHueShift = new Vector3(0f, 1f, 1f);
	}
}
