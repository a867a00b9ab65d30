using UnityEngine;

namespace Assets.Scripts.UI.ProductEntitlementByCharacter
{
    /// <summary>
    /// The window offered while the local player waits to respawn. It must sit on an active
    /// object; it shows and hides its content.
    /// </summary>
    public class ReviewCharacterByConsumableWindow : MonoBehaviour
    {
        [SerializeField] private GameObject content;

        private static ReviewCharacterByConsumableWindow instance;

        /// <summary>
        /// Does nothing while no window is in the scene.
        /// </summary>
        public static void Activate()
        {
            if (instance != null)
            {
                instance.content.SetActive(true);
            }
        }

        public static void Deactivate()
        {
            if (instance != null)
            {
                instance.content.SetActive(false);
            }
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
    }
}
