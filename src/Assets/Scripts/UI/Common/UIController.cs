/*
 * Spawns one UIBattleManager from a serialized prefab on request and exposes it as IUIController
 * through the static Instance. Awake records the controller in a static field, and Generate does
 * nothing before that or while a UI is already active. OnDestroy destroys the spawned UI's
 * GameObject, clears activeUi, and clears the controller reference only if it is this one.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Common
{
    public class UIController : MonoBehaviour
    {
        public static IUIController Instance { get { return activeUi; } }

        #region private
        [SerializeField]
        private UIBattleManager uiBattleManager;

        private static IUIController activeUi;
        private static UIController instance;
        #endregion
        protected void Awake()
        {
            instance = this;
        }

        #region static events
        public static void Generate()
        {
            instance?.GenerateUI();
        }

        private void GenerateUI()
        {
            if (activeUi == null)
            {
                UIBattleManager ui = Instantiate(this.uiBattleManager);
                // Copying the prefab name drops the "(Clone)" suffix Unity adds to instantiated
                // objects.
                ui.name = uiBattleManager.name;
                activeUi = ui;
            }
        }
        #endregion

        protected void OnDestroy()
        {
            if (activeUi != null)
            {
                Component uiComponent = activeUi as Component;
                if (uiComponent != null)
                {
                    Destroy(uiComponent.gameObject);
                }
            }

            activeUi = null;

            if (instance == this)
            {
                instance = null;
            }
        }
    }
}
