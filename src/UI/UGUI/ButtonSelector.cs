using UnityEngine;

namespace UI.UGUI
{
    /// <summary>
    /// Selection state of a category button: Active shows the selected look, Show shows the
    /// button at all.
    /// </summary>
    public class ButtonSelector : MonoBehaviour
    {
        [SerializeField] private GameObject activeObject;
        [SerializeField] private GameObject inactiveObject;

        private bool active;

        public bool Active
        {
            get { return active; }
            set
            {
                active = value;
                if (activeObject != null)
                {
                    activeObject.SetActive(value);
                }
                if (inactiveObject != null)
                {
                    inactiveObject.SetActive(!value);
                }
            }
        }

        public bool Show
        {
            get { return gameObject.activeSelf; }
            set { gameObject.SetActive(value); }
        }
    }
}
