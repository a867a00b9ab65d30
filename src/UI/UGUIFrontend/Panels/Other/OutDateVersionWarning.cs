using UnityEngine;

namespace UI.UGUIFrontend.Panels.Other
{
    public class OutDateVersionWarning : MonoBehaviour
    {
        public void OnGoToStore()
        {
            Application.OpenURL($"market://details?id={Application.identifier}");
        }
    }
}
