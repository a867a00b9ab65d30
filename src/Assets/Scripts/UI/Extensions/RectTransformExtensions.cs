/*
 * Parents a MonoBehaviour's RectTransform under another one, keeping local values (false) instead
 * of world position. It then zeroes anchored position and size delta and resets scale so the child
 * fills its anchors, and returns the instance.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Extensions
{
	public static class RectTransformExtensions
	{
		public static T AddInChildren<T>(this RectTransform parent, T instance) where T : MonoBehaviour
		{
			var rectTransform = instance.transform as RectTransform;

			rectTransform.SetParent(parent.transform, false);

			rectTransform.anchoredPosition = Vector3.zero;
			rectTransform.sizeDelta = Vector3.zero;
			rectTransform.localScale = Vector3.one;

			return instance;
		}
	}
}
