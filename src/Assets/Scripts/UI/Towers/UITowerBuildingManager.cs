using System.Collections.Generic;
using Assets.Scripts.Infrastructure.Helpers;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Patterns;
using Core;
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Assets.Scripts.UI.Towers
{
    /// <summary>
    /// Tower building in the battle HUD: one draggable button per tower the local user brought,
    /// and the placement preview, which a press on the game layer or the end of building hides.
    /// </summary>
    public class UITowerBuildingManager : MonoBehaviour
    {
        public static UITowerBuildingManager instance { get; private set; }

        [SerializeField] private RectTransform buttonsHolder;

        private readonly List<UITowerButton> towerButtons = new List<UITowerButton>();

        private void Awake()
        {
            instance = this;
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        /// <summary>
        /// Replaces the buttons with one per tower in the local user's equipment; without a local
        /// user or equipment no buttons remain.
        /// </summary>
        public void RecreateTowersButtons()
        {
            foreach (var towerButton in towerButtons)
            {
                if (towerButton != null)
                {
                    Destroy(towerButton.gameObject);
                }
            }

            towerButtons.Clear();

            var equipment = SharedSingletons.Game.InGameUsers.LocalUser?.UserObject?.GetActiveAspect<IEquipmentAspect>();
            var towers = equipment?.GetTowers();
            if (towers == null)
            {
                return;
            }

            foreach (var tower in towers)
            {
                var towerButton = SingletonGameObject<UIButtonFactory>.Instance.GetTowerButton(tower);
                towerButton.transform.SetParent(buttonsHolder, false);
                towerButton.Draggable = true;
                towerButtons.Add(towerButton);
            }
        }

        /// <summary>
        /// Ends placement: the ghost preview goes away, the tower buttons stay for the next drag.
        /// </summary>
        public void HideButtonsAndPreview()
        {
            TowersGhostHelper.Instance.HideTowerGhost();
        }

        /// <summary>
        /// A press on the game layer ends placement; the release changes nothing.
        /// </summary>
        public void TouchedGameLayer(bool touched)
        {
            if (touched)
            {
                HideButtonsAndPreview();
            }
        }
    }
}
