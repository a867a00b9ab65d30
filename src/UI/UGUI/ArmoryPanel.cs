using System.Collections.Generic;
using SolleTia.BackEnd.Inventory;
using Tutorial.DynamicTutorial;
using UnityEngine;

namespace UI.UGUI
{
    /// <summary>
    /// The armory: a calibrating layer and an upgrade (perks) layer for one weapon. It is opened
    /// either as a pushed panel or, from the lobby, directly with a fake push of ArmoryPerksPanel;
    /// ClickBack closes it the same way. Upgrades got from chests are remembered as new until seen.
    /// </summary>
    public class ArmoryPanel : MonoBehaviour
    {
        [SerializeField] private GameObject calibratingLayer;
        [SerializeField] private GameObject upgradeLayer;

        private static readonly HashSet<string> newUpgrades = new HashSet<string>();

        public string SelectedWeaponId { get; private set; }

        public static IEnumerable<string> NewUpgrades => newUpgrades;

        public static void SetNewUpgrade(string itemInstanceId)
        {
            if (!string.IsNullOrEmpty(itemInstanceId))
            {
                newUpgrades.Add(itemInstanceId);
            }
        }

        public void ShowCalibratingLayer(string weaponId)
        {
            ShowLayer(weaponId, true);
        }

        public void ShowUpgradeLayer(string weaponId)
        {
            ShowLayer(weaponId, false);
            newUpgrades.Clear();
        }

        /// <summary>
        /// Shows the unique gun's perks and starts the perks tutorial at its first step.
        /// </summary>
        public void StartSelectPerkTutorial(PlayFabGunData uniqueGun)
        {
            if (!string.IsNullOrEmpty(uniqueGun.ItemId))
            {
                SelectedWeaponId = uniqueGun.ItemId;
            }
            DynamicTutorialsController.Instance?.RaiseSpecificTutorialStep(DynamicTutorialType.SetPerksTutorial, DynamicTutorialStepType.SelectPerk, false);
        }

        public void ClickBack()
        {
            if (!gameObject.activeSelf)
            {
                return;
            }
            if (WindowManager.GetLastPanelType() == PanelType.ArmoryPerksPanel)
            {
                gameObject.SetActive(false);
                WindowManager.FakePopPanel(PanelType.ArmoryPerksPanel);
            }
            else
            {
                WindowManager.PopCurrentPanel();
            }
        }

        private void ShowLayer(string weaponId, bool calibrating)
        {
            SelectedWeaponId = weaponId;
            if (calibratingLayer != null)
            {
                calibratingLayer.SetActive(calibrating);
            }
            if (upgradeLayer != null)
            {
                upgradeLayer.SetActive(!calibrating);
            }
        }
    }
}
