/*
 * Builds a UI button from creation settings and an icon object, then keeps a list of attached UI
 * components it initialises, refreshes, looks up and releases. Init must run first: it stores the
 * id, type and item info, registers the icon's graphics with the visual-state controller and names
 * the GameObject by sort key. If no item info was supplied, the button waits for the static
 * unlockable-items event to fill it in and then recomputes the name. On destroy it detaches from
 * that event and hands components and itself back for release.
 */
using SolleTia.BackEnd;
using System;
using System.Collections.Generic;
using UI.UGUI;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace UI.Buttons
{
    public abstract class UIButtonBase : MonoBehaviour, IUIButton
    {		
        [SerializeField]
        private UILayersSetter layersSetter;
        [SerializeField]
        private UIButtonVisualStateCtrl uiButtonVisualStateCtrl;
        [SerializeField]
        private Material grayscaleMaterial;
        
        public string Id { get; private set; }
        public UI.UGUI.GameplayItemType Type { get; private set; }

        /// <summary>
        /// Reports 0 until item info is known.
        /// </summary>
        public int UnlockLevel => itemInfo?.requiredLevel ?? 0;
        public UILayersSetter LayersSetter => layersSetter;
        /// <summary>
        /// Unity's overloaded null check turns a destroyed controller into a real null, so the
        /// null-conditional calls below skip it instead of touching a dead object.
        /// </summary>
        public IUIButtonVisualStateCtrl VisualStateCtrl => uiButtonVisualStateCtrl != null ? uiButtonVisualStateCtrl : null;
        
        private readonly List<IUIComponent> uiComponents = new List<IUIComponent>();
        private string sortingName;
        private GameplayItemInfo itemInfo;
        private bool useGrayscale;

        public void Init(ButtonCreationSettings creationSettings, GameObject createdIcon)
        {
            Id = creationSettings.ItemId;
            Type = creationSettings.GameplayItemType;
            useGrayscale = false;
            itemInfo = creationSettings.GameplayItemInfo;
            InternalInit(createdIcon);
        }

        /// <summary>
        /// The component is initialised with this button before its graphics are read, so a
        /// provider can build them in Init. A component that is not a provider passes null to the
        /// controller.
        /// </summary>
        public void AddComponent(IUIComponent newComponent)
        {
            newComponent.Init(this);
            
            VisualStateCtrl?.AddDependentGraphic((newComponent as IGraphicsProvider)?.GetGraphic());
            VisualStateCtrl?.AddDependentGraphics((newComponent as IGraphicsProvider)?.GetGraphics());    
            VisualStateCtrl?.AddGrayscaleGraphic((newComponent as IGraycsaleGraphicsProvider)?.GetGrayscaleGraphic());
            VisualStateCtrl?.AddGrayscaleGraphics((newComponent as IGraycsaleGraphicsProvider)?.GetGrayscaleGraphics());
            uiComponents.Add(newComponent);
        }

        public void SetParent(Transform parent)
        {
            transform.SetParent(parent, false);
        }

        public void SimulateClick()
        {
            OnClick?.Invoke(this);
        }

        public void SimulateDoubleClick()
        {
            OnDoubleClick?.Invoke(this);
        }

        public void SetActive(bool value)
        {
            gameObject.SetActive(value);
        }

        /// <summary>
        /// A null entry ends the whole pass, so components after it are not refreshed. Exceptions
        /// are logged and not rethrown.
        /// </summary>
        public void Refresh()
        {
            try
            {
                foreach (var component in uiComponents)
                {
                    if (component == null)
                        return;
                    
                    var uiComponentBase = component as UIComponentBase;
                    if (uiComponentBase != null)
                        uiComponentBase.Refresh();
                }
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }

        /// <summary>
        /// Returns the first match in the order components were added, or null if none match.
        /// </summary>
        public T GetUIComponent<T> () where T : class, IUIComponent
        {
            foreach (var uiComponent in uiComponents)
            {
                if (uiComponent is T component)
                    return component;
            }
            return null;
        }

        public void DisableRaycast(bool value)
        {
            uiButtonVisualStateCtrl.SetRaycastValue(value);
        }

        public virtual Action<IUIButton> OnClick { get; set; }
        public virtual Action<IUIButton> OnDoubleClick { get; set; }

        private void InternalInit(GameObject createdIcon)
        {
            var graphics = createdIcon.GetComponentsInChildren<UnityEngine.UI.Graphic>();
            // The icon's graphics are handed to the controller so its visual states drive the icon
            // too.
            layersSetter.AddToLayer(createdIcon.transform, UIGraphicLayer.Default);
			
            VisualStateCtrl.AddDependentGraphics(graphics);
			
            if (useGrayscale)
            {
                VisualStateCtrl.InitGrayscaleMaterial(grayscaleMaterial);
                VisualStateCtrl.AddGrayscaleGraphics(graphics);
            }
            
            SetSortingName();
            if (itemInfo is null)
            {
                // Without item info the sort name starts with 0000 until the event supplies real
                // data.
                UnlockableItemsManager.OnUnlockableItemsDataFilled += OnUnlockableItemsDataFilled;
            }
        }

        private void OnUnlockableItemsDataFilled(Dictionary<string, GameplayItemInfo> gameplayItemsInfo)
        {
            // The handler detaches on its first call, so a later event never updates this button.
            // An id missing from the dictionary leaves item info null.
            UnlockableItemsManager.OnUnlockableItemsDataFilled -= OnUnlockableItemsDataFilled;
            if (gameplayItemsInfo.ContainsKey(Id))
            {
                itemInfo = gameplayItemsInfo[Id];
                SetSortingName();
            }
        }

        private void OnDestroy()
        {
            // Removing a handler that was never added does nothing, so this runs whether or not
            // the button subscribed.
            UnlockableItemsManager.OnUnlockableItemsDataFilled -= OnUnlockableItemsDataFilled;
	        foreach (var component in uiComponents)
            {
                (component as IUICommonComponent)?.Release();
            }

            UIFactory.Buttons?.ReleaseButton(this);
        }

        private void SetSortingName()
        {
            int requiredLvl = 0;
            // Characters always sort at level 0, whatever level they require.
            if (itemInfo != null && itemInfo.itemType != UI.UGUI.GameplayItemType.Character)
            {
                requiredLvl = itemInfo.requiredLevel;
            }
            // Zero-padding makes the name order match level order: level 7 with id "sword" gives
            // "0007sword", which sorts before "0012axe". Levels above 9999 print more digits and
            // break this order.
            sortingName = $"{requiredLvl:0000}" + Id;
            name = sortingName;
        }
        
        /// <summary>
        /// Explicit interface members expose the MonoBehaviour's transform and GameObject through
        /// IUIButton.
        /// </summary>
        Transform IUIButton.transform => transform;
        GameObject IUIButton.gameObject => gameObject;
    }
}
