using System;
using UnityEngine;

namespace UI.UGUI
{
    /// <summary>
    /// A panel that WindowManager shows by type: its object and, when it has one, the canvas that
    /// is switched instead of the object.
    /// </summary>
    [Serializable]
    public class PanelTypeEntry
    {
        public PanelType type;
        public GameObject panelGameObject;
        public Canvas canvas;
    }
}
