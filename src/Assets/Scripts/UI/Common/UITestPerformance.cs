using UnityEngine;

namespace Assets.Scripts.UI.Common
{
    /// <summary>
    /// Switches for measuring battle UI cost: with it in the scene, floating texts and minimap
    /// indicator movement can be turned off.
    /// </summary>
    public class UITestPerformance : MonoBehaviour
    {
        [SerializeField] private bool canShowText = true;
        [SerializeField] private bool disableIndicators;

        public static UITestPerformance Instance { get; private set; }

        public bool CanShowText
        {
            get { return canShowText; }
            set { canShowText = value; }
        }

        public bool DisableIndicators
        {
            get { return disableIndicators; }
            set { disableIndicators = value; }
        }

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }
    }
}
