/*
 * Pointer handler for the surface over the game layer. On pointer down, it tells TouchCtrl and the
 * tower building manager that the game layer is touched, and hides the sell button when a sell
 * manager exists. On pointer up, it clears the touched state for both.
 */
using Assets.Scripts.UI.Towers;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using Core;


namespace Assets.Scripts.UI.Common
{
    public class UITouchManager : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField, UsedImplicitly]
        private UITowerBuildingManager buildTowersManager;

        public void OnPointerDown(PointerEventData eventData)
        {
            TouchCtrl.TouchGameLayer(true);
            buildTowersManager.TouchedGameLayer(true);

            // The null-conditional check skips hiding when there is no UiManager or no sell
            // manager.
            if (Client.UiManager?.SellObjectManager != null)
            {
                Client.UiManager.SellObjectManager.HideSellButton();
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            TouchCtrl.TouchGameLayer(false);
            buildTowersManager.TouchedGameLayer(false);
        }
    }
}
