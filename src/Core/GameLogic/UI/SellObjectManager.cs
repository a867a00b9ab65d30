/*
 * Keeps one sell button attached to one selected game object on a canvas. Show drops the destroy
 * subscription on any object shown before, then subscribes to the new object's destroy event. It
 * also records the object's world position with the positioning helper and places the button.
 * Update must be called each frame by the owner so the button follows the object. Destruction or
 * HideSellButton deactivates the button and clears the tracked object.
 */
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Towers;
using Core.GameLogic.GameObjects;
using System;
using UnityEngine;

namespace Core.GameLogic.UI
{
    public class SellObjectManager
    {
        private readonly UISellObjectButton sellObjectButton;

        private CanvasPositioningHelper canvasPositioningHelper;

        private IGameObject sellableGameObject;

        private Canvas parentCanvas;

        public SellObjectManager(Canvas parentCanvas, UISellObjectButton sellObjectButton)
        {
            this.parentCanvas = parentCanvas;
            this.sellObjectButton = sellObjectButton;

            canvasPositioningHelper = new CanvasPositioningHelper(parentCanvas);
        }

        public void HideSellButton()
        {
            if (sellableGameObject != null)
            {
                sellableGameObject.OnDestroyGameObject -= OnSellableObjectDestroy;
                // Reuses the destroy handler so that hiding and destruction leave the same state:
                // the button inactive and no object tracked.
                OnSellableObjectDestroy(sellableGameObject);
            }
        }

        public void Show(IGameObject gameObject, int sellPrice, Action sellAction)
        {
            // Unsubscribing first stops a previously shown object's later destruction from hiding
            // the button that now belongs to the new object.
            if (sellableGameObject != null)
            {
                sellableGameObject.OnDestroyGameObject -= OnSellableObjectDestroy;
            }

            sellableGameObject = gameObject;
            sellableGameObject.OnDestroyGameObject += OnSellableObjectDestroy;

            canvasPositioningHelper.ResetStartPosition(sellableGameObject.transform.position);
            TryUpdateSellButtonPosition();

            sellObjectButton.Show(sellPrice, sellAction);
        }

        private void OnSellableObjectDestroy(IGameObject gameObject)
        {
            sellObjectButton.gameObject.SetActive(false);
            sellableGameObject = null;
        }

        public void Update()
        {
            TryUpdateSellButtonPosition();
        }

        private void TryUpdateSellButtonPosition()
        {
            if (sellableGameObject == null || sellableGameObject.IsDestroyed)
            {
                return;
            }

            sellObjectButton.RectTransform.anchoredPosition = canvasPositioningHelper.GetCanvasAnchorPosition(sellableGameObject.transform.position);
        }
    }
}
