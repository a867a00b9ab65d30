using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Healthbars;
using Core.CombineValue;

namespace Core.GameLogic.Aspects.HealthAspects
{
    /// <summary>
    /// Puts a status bar over the owner while it has health. The bar shows while its state is on
    /// and no source hides the health (HideHealthModoficator).
    /// </summary>
    public class HealthVisualAspect : BaseAspect, IHealthVisualAspect
    {
        private HealthVisualAspectConfig Config => GetConfig<HealthVisualAspectConfig>();

        private HealthAspect healthAspect;
        private UIPlayerStatusBarElement statusBar;
        private bool statusBarState = true;

        public CombineBoolValue HideHealthModoficator { get; set; } = new CombineBoolValue(false);

        public override void StartAspect()
        {
            HideHealthModoficator.OnChangeValue += OnHideHealthChanged;

            healthAspect = Owner.GetActiveAspect<IHealthAspect>() as HealthAspect;
            if (healthAspect == null)
                return;

            // Null while the battle UI is not there yet; it then adds the bar itself when it starts.
            statusBar = UIBattleManager.AddPlayerStatusBar(healthAspect, Config);
            UpdateStatusBar();
        }

        public void SetStatusBarState(bool state)
        {
            statusBarState = state;
            UpdateStatusBar();
        }

        public override void Release()
        {
            HideHealthModoficator.OnChangeValue -= OnHideHealthChanged;
            HideHealthModoficator.Release();

            if (healthAspect != null)
            {
                UIBattleManager.RemovePlayerStatusBar(healthAspect);
            }

            healthAspect = null;
            statusBar = null;
            statusBarState = true;
        }

        private void OnHideHealthChanged(bool hide)
        {
            UpdateStatusBar();
        }

        private void UpdateStatusBar()
        {
            statusBar?.SetActiveContent(statusBarState && !HideHealthModoficator.CurrentValue);
        }
    }
}
