/*
 * Base button for items identified by a string id. Initialize picks the icon prefab whose name
 * equals the id, instantiates it into the icon holder, and resets the button to unlocked and not
 * interactable. The locked state is the active flag of the lock sprite, and interactability is the
 * stored flag combined with not being locked. Subclasses react through OnLockedStateChanged and
 * OnInteractableStateChanged. An optional user data aspect reports money changes so that
 * SetButtonState can tint the icon when the price is not affordable.
 */
using System;
using System.Linq;
using Assets.Scripts.UI.Common;
using Core;
using Core.GameLogic.Aspects;
using Core.UI;
using Core.Visual;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Abilities
{
    public class UIUnlockableButton : MonoBehaviour
    {
        public UnlockButtonInformation UnlockButtonInformation;
        [SerializeField] protected Color lockedIconColor = Color.gray;

        [SerializeField] private RectTransform iconHolder = null;
        [SerializeField] private Image[] iconPrefabs = null;
        [SerializeField] private GameObject lockedSprite = null;
        [SerializeField] private Text unlockLevel = null;
        [SerializeField] private GameObject background = null;

        protected Color LockedIconColor
        {
            get { return lockedIconColor; }
        }

        public bool IsInteractable
        {
            // A locked button is never interactable, whatever the stored flag says.
            get { return !IsLocked && isInteractable; }
            protected set
            {
                // The callback fires only when the effective value changes: setting true on a
                // locked button keeps it false and raises nothing.
                var wasInteractable = IsInteractable;
                isInteractable = value;
                if (wasInteractable != IsInteractable)
                {
                    OnInteractableStateChanged(IsInteractable);
                }
            }
        }

        protected Image CurrentIcon { get; private set; }
        public string Id { get; private set; }
        public int UnlockLevel
        {
            set
            {
                if (unlockLevel)
                {
                    // The level is shown one higher than the value, so a level of 0 reads "1".
                    unlockLevel.text = (value + 1).ToString();
                }
            }
        }
        public bool IsLocked
        {
            // Without a lock sprite the button always reports unlocked, even after IsLocked is set
            // to true.
            get { return lockedSprite && lockedSprite.activeSelf; }
            set { OnLockedStateChanged(value); }
        }

        protected int Price { get; set; }

        protected bool IsEnoughMoney { get; set; } = true;

        private bool isInteractable;
        
        private IUserDataAspect userDataAspect;

        protected IUserDataAspect UserDataAspect
        {
            get { return userDataAspect; }
            set
            {
                // Skipping an identical value keeps the same handler from being subscribed twice;
                // the old aspect is unsubscribed before the new one is attached.
                if (userDataAspect == value)
                    return;

                if (userDataAspect != null)
                    userDataAspect.OnMoneysCountChanged -= OnMoneysCountChanged;

                userDataAspect = value;

                if (userDataAspect != null)
                    userDataAspect.OnMoneysCountChanged += OnMoneysCountChanged;
            }
        }

        public virtual void Initialize(string id)
        {
            this.Id = id;

            // The previous icon is destroyed so that repeated Initialize calls leave a single
            // icon.
            if (CurrentIcon != null)
                Destroy(CurrentIcon.gameObject);

            try
            {
                var icon = iconPrefabs.FirstOrDefault(prefab => prefab?.name == id);

                if (icon == null)
                {
                    Core.Debug.LogErrorUI("Can't find icon for ID: " + id + " - using first icon in list=)");
                    // Falls back to the first prefab. An empty or null prefab array throws here or
                    // in the lookup, and the exception is caught below.
                    icon = iconPrefabs[0];
                }

                var iconInstance = Instantiate<Image>(icon);
                iconInstance.transform.SetParent(iconHolder, false);
                CurrentIcon = iconInstance;
                CurrentIcon.gameObject.SetActive(true);
            }
            catch (Exception e)
            {
                Core.Debug.LogErrorUI("Error in Buttons. with id - " + id + "\n" + e);
            }

            // Unlocking runs OnLockedStateChanged, which turns the icon white; interactability
            // stays off for subclasses to enable.
            IsLocked = false;
            IsInteractable = false;
        }

        public virtual void ShowBackground(bool show)
        {
            if(background != null)
            {
                this.background.SetActive(show);
            }
        }

        protected void SetButtonState()
        {
            if (UserDataAspect == null)
                return;

            // Example: a Price of 100 with 80 money tints the icon with the locked color, while
            // 100 or more money turns it white.
            IsEnoughMoney = Price <= UserDataAspect.MoneyCount;
            CurrentIcon.color = IsEnoughMoney ? Color.white : LockedIconColor;
        }

        protected void OnMoneysCountChanged(int count)
        {
            SetButtonState();
        }

        protected virtual void OnDestroy()
        {
            // Clearing the property unsubscribes from the money event when the button is
            // destroyed.
            UserDataAspect = null;
        }

        public virtual void ShowAsPreview()
        {

        }

        #region UIUnlockableButton overrideable methods
        protected virtual void OnInteractableStateChanged(bool isInteractable)
        {
        }

        protected virtual void OnLockedStateChanged(bool lockState)
        {
            if (lockedSprite)
                lockedSprite.SetActive(lockState);

            if (unlockLevel)
                unlockLevel.enabled = lockState;

            if (!CurrentIcon)
                return;

            CurrentIcon.color = lockState ? lockedIconColor : Color.white;
            // A lock change can alter IsInteractable, so subclasses are told the current value.
            OnInteractableStateChanged(IsInteractable);
        }

        protected virtual void OnButtonDown()
        {
            CameraMoveController.IsInTacticsMode = false;
        }
        #endregion

        /// <summary>
        /// Creates an icon under any parent, using the same lookup and fallback. The instance is
        /// not tracked as CurrentIcon, so the caller owns it.
        /// </summary>
        public void SetButtonIcon(string id, Transform parent)
        {
            var icon = iconPrefabs.FirstOrDefault(prefab => prefab?.name == id);
            if (icon == null)
            {
                Core.Debug.LogErrorUI("Can't find icon for ID: " + id + " - using first icon in list=)");
                icon = iconPrefabs[0];
            }
            var iconInstance = Instantiate<Image>(icon);

            iconInstance.transform.SetParent(parent, false);
        }
    }
}
