using Core.GameLogic.Aspects;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ProductEntitlementByCharacter
{
    /// <summary>
    /// The local player's respawn countdown. It must sit on an active object; it shows and hides
    /// its content.
    /// </summary>
    public class RespawnTimeVisualControl : MonoBehaviour
    {
        [SerializeField] private GameObject content;
        [SerializeField] private Text respawnTimeText;

        private static RespawnTimeVisualControl instance;

        private IUnitRespawnControlAspect respawnAspect;

        /// <summary>
        /// Does nothing while no control is in the scene.
        /// </summary>
        public static void Activate(IUnitRespawnControlAspect newRespawnAspect)
        {
            if (instance == null)
            {
                return;
            }

            instance.respawnAspect = newRespawnAspect;
            instance.content.SetActive(true);
            instance.UpdateTime();
        }

        public static void Deactivate()
        {
            if (instance == null)
            {
                return;
            }

            instance.respawnAspect = null;
            instance.content.SetActive(false);
        }

        private void Awake()
        {
            instance = this;
            content.SetActive(false);
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        private void Update()
        {
            if (respawnAspect != null)
            {
                UpdateTime();
            }
        }

        /// <summary>
        /// Whole seconds left, rounded up, never below zero: 4.2 s shows as 5.
        /// </summary>
        private void UpdateTime()
        {
            var secondsLeft = Mathf.Max(0, Mathf.CeilToInt(respawnAspect.NextRespawnTime));
            respawnTimeText.text = secondsLeft.ToString();
        }
    }
}
