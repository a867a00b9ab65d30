/*
 * Represents one level entry on the result screen. It shows the level number, plays an unlock
 * animation and holds the ability buttons that this level unlocks. Initialize gets these buttons
 * from the battle manager's button factory and parents them under this entry. Open later unlocks
 * the buttons and reports each one as a new item.
 */
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Patterns;
using System.Collections.Generic;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
    public class UIUnlockableLevelInformation : MonoBehaviour
    {
        private const string ANIM_UNLOCK = "Unlock";
        private const string ANIM_UNLOCK_INSTANT = "UnlockInstant";

        [SerializeField]
        private Animator animator;
        [SerializeField]
        private Text levelTextField;
        [SerializeField]
        private RectTransform buttonsParent;

        public RectTransform RectTransform { get; private set; }

        private List<Abilities.UIUnlockableButton> unlockableButtons = new List<Abilities.UIUnlockableButton>();
        private UIButtonFactory buttonFactory;
        private bool _isOpened;

        /// <summary>
        /// Initialize fires the instant unlock trigger only while the object is active and enabled,
        /// so this method fires it when an opened entry is enabled later.
        /// </summary>
        private void OnEnable()
        {
            if (_isOpened)
            {
                animator.SetTrigger(ANIM_UNLOCK_INSTANT);
            }
        }

        public void Initialize(int level, bool isOpened)
        {
            RectTransform = transform as RectTransform;
            buttonFactory = SingletonMonobehaviour<UIBattleManager>.Instance.ButtonFactory;

            levelTextField.text = level.ToString();
            _isOpened = isOpened;
            if (_isOpened && isActiveAndEnabled)
                animator.SetTrigger(ANIM_UNLOCK_INSTANT);
            // Level 1 unlocks no buttons, so the list stays empty and Open only plays the
            // animation.
            if (level == 1)
                return;

            // The factory is given level - 1, so the buttons listed under level 3 are those stored
            // for key 2.
            unlockableButtons = buttonFactory.GetUnlockedButtons(level - 1, isOpened);
            for (int i = 0; i < unlockableButtons.Count; i++)
            {
                unlockableButtons[i].gameObject.transform.SetParent(buttonsParent, false);
                unlockableButtons[i].UnlockLevel = level;
            }
        }

        public void Open()
        {
            animator.SetTrigger(ANIM_UNLOCK);

            foreach (var item in unlockableButtons)
            {
                item.IsLocked = false;
                // The second argument tells the new-items registry whether the button is a weapon
                // button.
                global::UI.UGUI.NewItemsCtrl.AddNewItem(item.Id, item is Weapons.UIWeaponButton);
            }
        }
    }
}
