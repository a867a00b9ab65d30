/*
 * One unlockable item icon on the road map. Initialize chooses the background size, finds the icon
 * prefab by a name derived from the item's type and id, and spawns it under iconHolder. It then
 * gives the icon and both backgrounds their own material copies before applying the locked or
 * unlocked look. SetUnlockedStatus changes _IsGrayscale on those copies and sets the animator's
 * unlock flag when unlocking with animation.
 */
using System;
using System.Linq;
using Assets.Scripts.UI.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
	public class RoadMapUnlockableItem : MonoBehaviour
	{
		protected static string GUN_ID_PREFIX = "Gun-";
		protected static string CHARACTER_SPRITE_ID = "UnlockableCharacter";
		protected static int UNLOCK_ANIMATION_VARIABLE = Animator.StringToHash("unlock");

		[SerializeField]
		protected GameObject iconHolder;
		[SerializeField]
		protected GameObject[] iconPrefabs;
		[SerializeField]
		protected Image smallIconBackground;
		[SerializeField]
		protected Image bigIconBackground;

		protected GameObject unlockedItemImage;

		protected global::UI.UGUI.GameplayItemInfo itemInfo;
		protected bool unlocked;
		protected Animator animator;

		public OnTapUnlockableItem onTapDelegate;

		/// <summary>
		/// Passes this item to onTapDelegate and does nothing when none is set.
		/// </summary>
		public void OnTapUnlockableItem()
		{
			if (onTapDelegate != null)
			{
				onTapDelegate(this);
			}
		}

		public void Initialize(global::UI.UGUI.GameplayItemInfo itemInfo, bool unlocked)
		{
			animator = GetComponent<Animator>();
			animator.SetBool(UNLOCK_ANIMATION_VARIABLE, false);
			this.itemInfo = itemInfo;
			ConfigureBackgroundWithType(itemInfo.backType);

			// Weapon ids get the Gun- prefix unless they already contain it, so "Rifle" becomes
			// "Gun-Rifle". Characters all share one prefab name, and other types use the raw id.
			string buttonId = this.itemInfo.itemId;
			if (this.itemInfo.itemType == global::UI.UGUI.GameplayItemType.Weapon)
			{
				if (!buttonId.Contains(GUN_ID_PREFIX))
				{
					buttonId = GUN_ID_PREFIX + buttonId;
				}
			}
			else if (this.itemInfo.itemType == global::UI.UGUI.GameplayItemType.Character)
			{
				buttonId = CHARACTER_SPRITE_ID;
			}

			GameObject imagePrefab = iconPrefabs.FirstOrDefault(icon => icon.name == buttonId);
			// Returns before the materials and status are set up.
			if (imagePrefab == null)
			{
				Core.Debug.LogErrorUI("Null roadmap item. Id = " + buttonId);
				return;
			}
			// On re-initialization, destroys the old icon and its material copy before spawning
			// the new one.
			if (unlockedItemImage != null)
			{
				Destroy(unlockedItemImage.GetComponentInChildren<Image>().material);
				Destroy(unlockedItemImage);
			}
			unlockedItemImage = UITools.AddChild(iconHolder, imagePrefab);

			PrepareGrayScaleMaterials();
			SetUnlockedStatus(unlocked, false);
		}

		/// <summary>
		/// Needs a spawned icon from a successful Initialize.
		/// </summary>
		public void SetUnlockedStatus(bool unlocked, bool animated)
		{
			this.unlocked = unlocked;
			float isGrayscale = unlocked ? 0.0f : 1.0f;

			// complicated icon can include several images
			Image[] imageComponents = unlockedItemImage.GetComponentsInChildren<Image>();
			// One write covers every child image, since PrepareGrayScaleMaterials gives them all
			// the same material copy.
			imageComponents[0].material.SetFloat("_IsGrayscale", isGrayscale);
			smallIconBackground.material.SetFloat("_IsGrayscale", isGrayscale);
			bigIconBackground.material.SetFloat("_IsGrayscale", isGrayscale);

			// Only unlocking can start the animation; the flag is reset to false in Initialize
			// alone.
			if (unlocked && animated)
			{
				animator.SetBool(UNLOCK_ANIMATION_VARIABLE, true);
			}
		}

		public global::UI.UGUI.GameplayItemInfo GetUnlockableItemInfo()
		{
			return this.itemInfo;
		}

		/// <summary>
		/// Any other background type leaves both backgrounds as they are.
		/// </summary>
		void ConfigureBackgroundWithType(GameplayItemBackgroundType backType)
		{
			switch (backType)
			{
				case GameplayItemBackgroundType.SmallSizeBackground:
					smallIconBackground.gameObject.SetActive(true);
					bigIconBackground.gameObject.SetActive(false);
					break;
				case GameplayItemBackgroundType.BigSizeBackground:
					smallIconBackground.gameObject.SetActive(false);
					bigIconBackground.gameObject.SetActive(true);
					break;
			}
		}
			
		/// <summary>
		/// One copy is shared by all icon images, and each background gets its own copy, so
		/// grayscale writes do not touch the source materials.
		/// </summary>
		private void PrepareGrayScaleMaterials()
		{
			Image[] imageComponents = unlockedItemImage.GetComponentsInChildren<Image>();
			Material itemImageMat = Instantiate(imageComponents[0].material);
			foreach (Image imageItem in imageComponents)
			{
				imageItem.material = itemImageMat;
			}

			Material backgroundMat = Instantiate(smallIconBackground.material);
			smallIconBackground.material = backgroundMat;

			Material bigBackgrounfMaterial = Instantiate(bigIconBackground.material);
			bigIconBackground.material = bigBackgrounfMaterial;
		}
	}
}
