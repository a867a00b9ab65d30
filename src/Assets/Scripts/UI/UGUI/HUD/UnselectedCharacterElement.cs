/*
 * A non-interactive placeholder that only shows the portrait of a character not taking part.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.UGUI.HUD
{
	[UsedImplicitly]
	public class UnselectedCharacterElement : MonoBehaviour
	{
		[SerializeField]
		private Image selfImage;

		public void Initialize(Sprite characterSprite)
		{
			selfImage.sprite = characterSprite;
		}
	}
}
