using System;
using UnityEngine;

namespace Core.MinimapPing
{
	[Serializable]
	public abstract class UIPingElement : MonoBehaviour
	{
		public Action<UIPingElement> OnClick;

		/// <summary>
		/// Проверяет доступность на данный момент атаковать или защищать обьект
		/// </summary>
		/// <returns>true - атакуй, false - защищай</returns>
		public abstract bool IsNeedToAttack();

		/// <summary>
		/// This calls the handler that the controller registers in Awake. It does nothing if no
		/// handler is set.
		/// </summary>
		public void OnElementClick()
		{
			OnClick?.Invoke(this);
		}
	}
}
