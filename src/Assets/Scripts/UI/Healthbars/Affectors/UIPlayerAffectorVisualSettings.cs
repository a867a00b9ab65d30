/*
 * Serializable pair linking an affector id string to its sprite, exposed read-only through Id and
 * Sprite.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Healthbars.Affectors
{
	[System.Serializable]
	public class UIPlayerAffectorVisualSettings
	{
		[SerializeField]
		private string id;

		[SerializeField]
		private Sprite sprite;

		public string Id => id;

		public Sprite Sprite => sprite;
	}
}
