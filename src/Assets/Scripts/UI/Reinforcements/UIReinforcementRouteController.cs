/*
 * Shows or hides a content panel holding the route spawn buttons, and remembers the state so
 * ChangeStatus can toggle it. If no content is assigned, nothing changes, including the remembered
 * state.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Reinforcements
{
    public class UIReinforcementRouteController : MonoBehaviour
    {
        [SerializeField] private GameObject content;

        [SerializeField] private UISpawnReinforcementButton[] reinforcementButtons;

        public UISpawnReinforcementButton[] ReinforcementsButtons
        {
            get { return reinforcementButtons; }
        }
        
        /// <summary>
        /// Starts false, so the first ChangeStatus shows the panel.
        /// </summary>
        private bool IsShown { get; set; }

        public void Show()
        {
            Show(true);
        }

        public void Hide()
        {
            Show(false);
        }

        public void ChangeStatus()
        {
            Show(!IsShown);
        }

        private void Show(bool needShow)
        {
            if (content != null)
            {
                content.SetActive(needShow);
                IsShown = needShow;
            }
        }
    }
}
