/*
 * A scene component that registers itself as Client.UiManager in Awake. It builds the slot
 * elements manager and the sell object manager from its serialized button and canvas. It forwards
 * Update each frame so the sell button keeps following its object.
 */
using Assets.Scripts.UI.Towers;
using Core.UI.SlotsElements;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.GameLogic.UI
{
    public class UiManager : MonoBehaviour
    {
        [SerializeField]
        [UsedImplicitly]
        private UISellObjectButton sellObjectButton;

        [UsedImplicitly]
        [SerializeField]
        private Canvas parentCanvas;

        public ISlotElementsManager SlotsElementsManager { get; private set; }

        public SellObjectManager SellObjectManager { get; private set; }

        [UsedImplicitly]
        private void Awake()
        {
	        Client.UiManager = this;
            SlotsElementsManager = new SlotElementsManager();
            SellObjectManager = new SellObjectManager(parentCanvas, sellObjectButton);
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            // Clears the static reference only while it still points here, so an instance that
            // registered later is left in place.
            if (Client.UiManager == this)
            {
                Client.UiManager = null;
            }
        }

        public void HideSellButton()
        {
            sellObjectButton.Hide();
        }

        public void Update()
        {
            SellObjectManager.Update();
        }
    }
}
