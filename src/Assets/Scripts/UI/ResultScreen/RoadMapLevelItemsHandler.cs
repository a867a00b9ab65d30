/*
 * Builds the unlockable-item icons for one level point on the road map and keeps them placed on a
 * circle around a pivot. InitiliazeWithLevel asks the provider for the level's items and claims a
 * free matching slot from the caller's slot list for each item. For each claimed slot it spawns an
 * item prefab and records the slot's position settings, so settings and spawned handlers line up
 * by index. Update pairs them by that index, places each item whose settings ask for it and hides
 * handlers that have no settings. SetUnlockedStatus grays or colors the level background and every
 * spawned item together.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
	/// <summary>
	/// Update also runs in the editor, so item placement is recomputed there as well as in play
	/// mode.
	/// </summary>
	[ExecuteInEditMode]
	public class RoadMapLevelItemsHandler : MonoBehaviour
	{
		[SerializeField] 	protected GameObject pivotPointObject;
		[SerializeField] 	protected GameObject unlockableItemPrefab;
		[SerializeField] 	protected Text levelText;
		[SerializeField] 	protected Image levelBackgroundImage;

		/// <summary>
		/// Index-aligned with itemHandlers; cleared and refilled from the claimed slots on every
		/// initialization that finds level info.
		/// </summary>
		[SerializeField] 	protected List<LevelItemPosition> itemHolderSettings = new List<LevelItemPosition>();

		protected IRoadMapItemsInfoProvider roadMapInfoProvider;
		protected RoadMapLevelUnlockableItemsInfo infoItem;
		protected List<RoadMapUnlockableItem> itemHandlers = new List<RoadMapUnlockableItem>();	

		void Update()
		{
			CheckLevelItemHolderSettings();
		}

		/// <summary>
		/// Requires levelText and levelBackgroundImage to be assigned. The level counts as unlocked
		/// when the player's initial level is at least this level: with initial level 5, level 5 is
		/// colored and level 6 is gray. If the provider returns null, nothing else changes and any
		/// earlier items stay as they were.
		/// </summary>
		public void InitiliazeWithLevel(int level, List<LevelUnlockItemSlot> itemSlots,	IRoadMapItemsInfoProvider infoProvider)
		{
			roadMapInfoProvider = infoProvider;
			// Must run before SetUnlockedStatus writes _IsGrayscale, so the write goes to a
			// per-instance copy and not to the material shared with other images.
			PrepareGrayScaleMaterials();

			infoItem = roadMapInfoProvider.LevelUnlockableItemsInfo(level);
			if (infoItem != null)
			{
				levelText.text = infoItem.level.ToString();
				
				bool unlocked = roadMapInfoProvider.GetPlayerInitialLevel() >= infoItem.level;
				// At this point itemHandlers still holds only earlier handlers; new items get the
				// unlocked flag through Initialize below.
				SetUnlockedStatus(unlocked, false);

				itemHolderSettings.Clear();
				itemHandlers.Clear();

				foreach (var itemInfo in infoItem.levelUnlockableItems)
				{
					LevelUnlockItemSlot itemSlot = FindItemSlot(itemSlots, itemInfo.backType);
					if (itemSlot != null)
					{
						// The slot list belongs to the caller, so this mark persists and steers
						// FindItemSlot for later items in this loop.
						itemSlot.slotUsed = true;
						itemHolderSettings.Add(itemSlot.itemPosition);
						// Paired with MarkUpdated(true) in CheckLevelItemHolderSettings; resetting
						// it lets the next Update place the newly spawned item.
						itemSlot.itemPosition.MarkUpdated(false);

						GameObject itemObj = UITools.AddChild(this.gameObject, unlockableItemPrefab);
						RoadMapUnlockableItem unlockableItem = itemObj.GetComponentInChildren<RoadMapUnlockableItem>();
						if (unlockableItem != null)
						{
							itemHandlers.Add(unlockableItem);
							unlockableItem.Initialize(itemInfo, unlocked);
						}
					}
					else
					{
						Debug.LogWarning("RoadMapLevelItemsHandler - can't find slot for item '" + itemInfo + "'");
					}
				}
			}
		}

		/// <summary>
		/// A first pass checks whether any big-background slot is already taken. The second pass
		/// returns the first unused slot of the requested type, skipping slots flagged
		/// overridedByBigBackgroundItem only for small items while a big slot is in use. With slots
		/// [Big, Small(flagged), Small] and Big taken, a small item gets the third slot; with Big
		/// free, it gets the second. Returns null when no slot fits.
		/// </summary>
		private LevelUnlockItemSlot FindItemSlot(List<LevelUnlockItemSlot> itemSlots, GameplayItemBackgroundType backType)
		{
			bool bigSlotUsed = false;
			foreach (var itemSlot in itemSlots)
			{
				if (itemSlot.backgroundType == GameplayItemBackgroundType.BigSizeBackground && itemSlot.slotUsed)
				{
					bigSlotUsed = true;
					break;
				}
			}

			bool containerForbidesSmallIconPosition = backType == GameplayItemBackgroundType.SmallSizeBackground && bigSlotUsed;

			foreach (var itemSlot in itemSlots)
			{
				// Always true for big items, and for small items while no big slot is used.
				bool canUseBigBackgroundSlot = !containerForbidesSmallIconPosition || !itemSlot.overridedByBigBackgroundItem;
				if (itemSlot.backgroundType == backType && !itemSlot.slotUsed && canUseBigBackgroundSlot)
				{
					return itemSlot;
				}
			}
			return null;
		}

		/// <summary>
		/// Writes 0 for colored or 1 for gray to the background's _IsGrayscale and passes both
		/// flags on to each spawned item.
		/// </summary>
		public void SetUnlockedStatus(bool unlocked, bool animated)
		{
			float isGrayscale = unlocked ? 0.0f : 1.0f;
			levelBackgroundImage.material.SetFloat("_IsGrayscale", isGrayscale);

			foreach (RoadMapUnlockableItem unlockableItem in itemHandlers)
			{
				unlockableItem.SetUnlockedStatus(unlocked, animated);
			}
		}

		public void ConfigureUnlockableItemsWithTapDelegate(OnTapUnlockableItem onTapDelegate)
		{
			foreach (var unlockableItemInfo in itemHandlers)
			{
				unlockableItemInfo.onTapDelegate = onTapDelegate;
			}
		}

		/// <summary>
		/// Rotates a point placed radius above the pivot by the negated angle around Z. With pivot
		/// (0,0), radius 100 and angle 90, the point (0,100) is rotated by -90 degrees to (100,0),
		/// so the angle runs from straight up toward +x.
		/// </summary>
		void CheckLevelItemHolderSettings()
		{
			for (int i = 0; i < itemHandlers.Count; i++)
			{
				RoadMapUnlockableItem unlockableItem = itemHandlers[i];
				GameObject unlockableItemObj = unlockableItem.gameObject;
				if (i < itemHolderSettings.Count)
				{
					unlockableItemObj.SetActive(true);
					LevelItemPosition itemSettings = itemHolderSettings[i];
					if (itemSettings != null && itemSettings.UpdateNeeded())
					{
						Vector3 pivotLodalPosition = pivotPointObject.transform.localPosition;
						Vector3 point = new Vector3(
							pivotLodalPosition.x, 
							pivotLodalPosition.y + itemSettings.radius, 
							pivotLodalPosition.z);

						unlockableItemObj.transform.localPosition =
							RotatePointAroundPivot(point, pivotLodalPosition, -itemSettings.angle);

						itemSettings.MarkUpdated(true);
					}
				}
				else
				{
					unlockableItemObj.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Offsets the point to the pivot, rotates it by the given degrees around Z, then offsets
		/// it back.
		/// </summary>
		Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, float angles)
		{
			return Quaternion.Euler(new Vector3(0, 0, angles)) * (point - pivot) + pivot;
		}

		/// <summary>
		/// Swaps in a copy of the background material so grayscale writes stay local to this level
		/// point.
		/// </summary>
		private void PrepareGrayScaleMaterials()
		{
			Material backgroundMat = Instantiate(levelBackgroundImage.material);
			levelBackgroundImage.material = backgroundMat;
		}
	}
}
