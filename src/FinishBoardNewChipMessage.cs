/*
 * Shows the level-up popup for the chip roadmap: Activate builds one unlock button per item
 * granted by the session finisher, wraps each one in a label prefab under chipHolder, sets the
 * level text and plays the show animation. Hide resumes the roadmap's experience animation, hides
 * the popup and destroys the built labels, so the next level-up starts empty.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.Abilities;
using Assets.Scripts.UI.ResultScreen;
using static Core.SharedSingletons;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

public class FinishBoardNewChipMessage : MonoBehaviour
{
    [SerializeField] private Text levelText;
    [SerializeField] private FinishBoardChipsRoadmapController finishBoardChipsRoadmapController;
    [SerializeField] private Animator selfAnimator;
    [SerializeField] private UIUnlockableButton levelupChipPrefab;
    [SerializeField] private GameObject itemTextPrefab;
    [SerializeField] private GameObject chipHolder;

    /// <summary>
    /// Buttons built for the current popup; Activate fills it and only Hide empties it.
    /// </summary>
    private List<UIUnlockableButton> unlockableButtons = new List<UIUnlockableButton>();

    public void Activate(int level)
    {
        var grantedItems = Game.ModeData.SessionFinisher.GetGrantedItems();
        // Falls back to the additional granted items when the main list is null or empty; if both
        // are empty, only the level is shown.
        if (grantedItems == null || grantedItems.Length == 0)
        {
            grantedItems = Game.ModeData.SessionFinisher.GetAdditionalGrantedItems();
        }

        if(grantedItems != null && grantedItems.Length > 0)
        {
            foreach (var item in grantedItems)
            {
                var newUnlockItem = Instantiate(this.levelupChipPrefab);
                newUnlockItem.Initialize(item);
                newUnlockItem.ShowBackground(true);
                newUnlockItem.UnlockButtonInformation.Title = UIHelper.GetDescription(item);
                newUnlockItem.transform.localScale = Vector3.one;
                this.unlockableButtons.Add(newUnlockItem);
            }
        }

        foreach (var item in this.unlockableButtons)
        {
            var itemText = Instantiate(itemTextPrefab);
            var newItemClasss = itemText.GetComponent<UINewLevelLabel>();

            newItemClasss.TitleText.text = UIHelper.GetDescription(item.UnlockButtonInformation.Title);
            newItemClasss.NameText.text = Localization.Get(item.UnlockButtonInformation.Name);

            // Passing false keeps local position, rotation and scale, so items lay out inside
            // their new parents.
            item.gameObject.transform.SetParent(newItemClasss.ButtonPosition.transform, false);
            itemText.transform.SetParent(chipHolder.transform, false);

            // Items whose Id starts with "Chip-" play the show animation without the new label.
            newItemClasss.IsChip = item.Id.StartsWith("Chip-");

            var animationName = newItemClasss.IsChip ? "NewItemContent-ShowWithoutNewLabel" : "NewItemContent-Show";
            Debug.LogError(animationName);

            var itemContent = newItemClasss.ContentPosition.GetComponent<Animator>();
            itemContent?.Play(animationName);
        }

        levelText.text = level.ToString();
        gameObject.SetActive(true);
        // Layer -1 with normalized time 0 restarts the show animation from its first frame on
        // every call.
        selfAnimator.Play("NewChipLevel_Show", -1, 0);
    }

    public void Hide()
    {
        // Resumes the roadmap coroutine that stopped at the level-up before the popup is torn
        // down.
        finishBoardChipsRoadmapController.Continue();
        gameObject.SetActive(false);
        chipHolder.DestroyAllChilds();
        unlockableButtons.Clear();
    }
}
