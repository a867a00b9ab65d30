/*
 * In-battle settings panel. Show opens the content, hides the leave button during a tutorial and
 * turns off the battle HUD. Hide closes the content and turns the HUD back on. The leave button
 * opens the exit confirmation panel, and each frame Update shows either a surrender countdown or
 * the surrender name label.
 */
using Assets.Scripts.UI.Common;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;
using Debug = Core.Debug;

namespace Assets.Scripts.UI.Options
{
    public class UIBattleSettingsPanel : MonoBehaviour
    {
        [SerializeField] private GameObject content;
        [SerializeField] private UIGameExitPanel gameExitPanel;
        [SerializeField] private Button closeButton, leaveButton;
        [SerializeField] private Text surrendCooldown, surrendNameLabel;

        private void Start()
        {
            // The panel starts closed, with the countdown hidden until Update decides otherwise.
            surrendCooldown.enabled = false;
            content.SetActive(false);
            closeButton.onClick.AddListener(Hide);
            leaveButton.onClick.AddListener(ExitGame);
        }

        private void Update()
        {
            var yourSercend = 0;
            var otherSercend = 0;
            // Takes the local player's value if it is positive, otherwise the other player's,
            // otherwise 0.
            var time = yourSercend > 0 ? yourSercend : otherSercend > 0 ? otherSercend : 0;
            surrendCooldown.enabled = time > 0;
            surrendCooldown.text = time > 0 ? time.ToString() : "";
            // Exactly one of the two labels is visible at a time.
            surrendNameLabel.enabled = !surrendCooldown.enabled;
        }

        [SerializeField]
        public void Show()
        {
            content.SetActive(true);
            // Players cannot leave from this panel while a tutorial is active.
            leaveButton.gameObject.SetActive(!TutorialManager.TutorialIsActive);
            UIBattleManager.Instance.DisableCanvasHud();
        }

        [SerializeField]
        public void Hide()
        {
            content.SetActive(false);
            UIBattleManager.Instance.EnableCanvasHud();
        }

        private void ExitGame()
        {
            gameExitPanel.Show();
        }

        private void Surrended()
        {
            Debug.LogError("REMOVEDDD");
        }
    }
}
