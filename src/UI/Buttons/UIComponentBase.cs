/*
 * Base class for button parts cloned from prefabs. Each part carries a draw layer and a priority
 * within that layer, both set in the inspector. Init stores the owning button and then calls
 * InternalInit, so subclass setup can use Button. OnDestroy calls Release, so subscriptions taken
 * in InternalInit are dropped when the object is destroyed. GetUnlockState reports whether an item
 * is still level-locked and caches its info for subclasses.
 */
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;

namespace UI.Buttons
{
    public abstract class UIComponentBase : MonoBehaviour, IUICommonComponent
    {
        [SerializeField, Header("Приоритет компонента среди других с таким же слоем")]
        private int layerPriority = 100;

        [SerializeField, Header("Слой, в котором должен отрисовываться компонент")]
        private UIGraphicLayer targetLayer;

        protected GameplayItemInfo gameplayItemInfo;

        public UIGraphicLayer TargetLayer => targetLayer;
        public int LayerPriority => layerPriority;
        public IUIButton Button { get; private set; }

        public void Init(IUIButton button)
        {
            Button = button;

            InternalInit();
        }

        /// <summary>
        /// TryCreateComponent asks the config prefab this before cloning it; returning false skips
        /// the component.
        /// </summary>
        public virtual bool CanHaveComponent(IUIButton button)
        {
            return true;
        }

        public virtual void Refresh()
        {
        }

        public abstract void Release();

        protected virtual void ActivateUI(bool value)
        {
        }

        protected virtual void OnDestroy()
        {
            Release();
        }

        protected abstract void InternalInit();

        protected bool GetUnlockState()
        {
            // As a side effect, this refreshes the cached gameplayItemInfo that subclasses read
            // afterwards.
            gameplayItemInfo = UnlockableItemsManager.GameplayItems.GetGameplayItemInfo(Button.Id);

            // Items without info count as unlocked.
            if (gameplayItemInfo == null)
                return false;

            bool isUnlockable = gameplayItemInfo.isUnlockable;
            // An item is unlocked when its required level is at most the current level; for
            // example, required 5 at level 5 gives 5 < 6, so it is unlocked.
            bool unlockedByLevel = gameplayItemInfo.requiredLevel < PlayFabUserInfoCtrl.currentLevel + 1;

            return isUnlockable && unlockedByLevel == false;
        }
    }
}
