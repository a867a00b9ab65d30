using UnityEngine;

namespace Core.FogOfWar.Faders
{
	public abstract partial class BaseFogOfWarFader
	{
		/// <summary>
		/// (hue angle, saturation, value); (0, 1, 1) leaves the colours as they are.
		/// </summary>
		private Vector3 hueShift = new Vector3(0f, 1f, 1f);
	}
}
