/*
 * Changes only the alpha of a UI Graphic by copying its Color struct, setting a and assigning it
 * back.
 */
using UnityEngine.UI;

namespace Assets.Scripts.UI.Extensions
{
	public static class GraphicExtensions
	{
		public static void SetAlpha(this Graphic graphic, float alpha)
		{
			var color = graphic.color;
			color.a = alpha;
			graphic.color = color;
		}
	}
}
