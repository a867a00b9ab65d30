/*
 * Builds UI item buttons. ButtonCreationSettings bundles an item id and creation type with the
 * item's gameplay type and optional info, and ButtonsFactory turns these into a live button. The
 * factory owns two containers, which Initialize fills from config before CreateButton is used and
 * Release empties. Creation instantiates a button base chosen from the settings, then instantiates
 * the item's own prefab, scales it by a per-settings graphic scale and hands both to Init.
 * UIButtonsBuilder then attaches components by creation type, and the button is refreshed once.
 * ReleaseButton destroys the whole button GameObject.
 */
using JetBrains.Annotations;
using SolleTia.BackEnd;
using UI.Configs;
using UI.UGUI;
using UnityEngine;

namespace UI.Buttons
{
    public struct ButtonCreationSettings
    {
        public string ItemId { get; }
        public ButtonCreationType CreationType { get; }
        [CanBeNull]
        public UI.UGUI.GameplayItemInfo GameplayItemInfo { get; }
        public GameplayItemType GameplayItemType { get; }

        /// <summary>
        /// The item type is resolved through the global UIFactory.Buttons container, so that
        /// factory must be initialized before any settings are built. Info is looked up only for
        /// unlockable types and stays null for the others.
        /// </summary>
        public ButtonCreationSettings(ButtonCreationType creationType, string itemId)
        {
            ItemId = itemId;
            CreationType = creationType;
            GameplayItemType = UIFactory.Buttons.UnlockableItemsContainer.GetGameplayItemType(itemId);
            GameplayItemInfo = GameplayItemType.IsUnlockableType() ? UnlockableItemsManager.GameplayItems.GetGameplayItemInfo(itemId) : null;
        }
    }

    public class ButtonsFactory
    {
        private UIButtonsBuilder uiButtonsBuilder = new UIButtonsBuilder();

        public UnlockableItemsContainer UnlockableItemsContainer { get; } = new UnlockableItemsContainer();
        public UIComponentsContainer ComponentsContainer { get; } = new UIComponentsContainer();

        public void Initialize(UIButtonsFactoryConfig buttonsFactoryConfig)
        {
            UnlockableItemsContainer.Initialize(buttonsFactoryConfig.UnlockableItemsConfig);
            ComponentsContainer.Initialize(buttonsFactoryConfig.ComponentsConfig);
        }

        public void Release()
        {
            UnlockableItemsContainer.Release();
            ComponentsContainer.Release();
        }

        public IUIButton CreateButton(ButtonCreationSettings creationSettings, Transform parent = null)
        {
            return CreateButtonImplementation(creationSettings, parent);
        }

        public IUIButton CreateButton(ButtonCreationSettings creationSettings, GameObject parent)
        {
            // parent is dereferenced directly, so this overload needs a non-null GameObject, while
            // the Transform overload accepts null.
            return CreateButtonImplementation(creationSettings, parent.transform);
        }

        public void ReleaseButton(IUIButton button)
        {
            if (button == null)
                return;

            // Unity defers Destroy to the end of the current frame, so the button object still
            // exists until then.
            UnityEngine.Object.Destroy(button.gameObject);
        }

        private IUIButton CreateButtonImplementation(ButtonCreationSettings creationSettings, Transform parent = null)
        {
            UIButtonBase prefab = ComponentsContainer.GetUIButtonBase(creationSettings);
            
            // Unity object truthiness applies here: a null or destroyed parent places the button
            // at the scene root. Otherwise it is parented with worldPositionStays false, so it
            // takes on the parent's local space.
            UIButtonBase instance = parent
                ? UnityEngine.Object.Instantiate(prefab, parent, false)
                : UnityEngine.Object.Instantiate(prefab);

            GameObject originPrefab =
                UnityEngine.Object.Instantiate(UnlockableItemsContainer.GetPrefab(creationSettings.ItemId));

            var originGraphicScale = ComponentsContainer.GetGraphicScale(creationSettings);

            // The scale is applied before Init, so the button receives the item graphic already
            // sized.
            originPrefab.transform.localScale = originGraphicScale;
            instance.Init(creationSettings, originPrefab);

            // Components are attached after Init, which gives them a button with its id and type
            // already set. Refresh follows so the button updates with its components in place.
            uiButtonsBuilder.ConfigureButton(creationSettings, instance);
            instance.Refresh();

            return instance;
        }
    }
}
