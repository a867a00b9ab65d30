using UnityEngine;

namespace Assets.Scripts.UI.UGUI
{
    /// <summary>
    /// A window with fixed content that is only shown on request.
    /// </summary>
    public class SimpleWindow : MonoBehaviour
    {
        public void Show()
        {
            gameObject.SetActive(true);
        }
    }
}
