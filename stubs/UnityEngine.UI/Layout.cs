// Stand-in for Unity's UI (UnityEngine.UI): layout groups and elements that hold their settings, and LayoutRebuilder; no layout engine runs here.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        private RectOffset m_Padding = new RectOffset();

        public RectOffset padding
        {
            get { return m_Padding; }
            set { m_Padding = value; }
        }
    }

    public class VerticalLayoutGroup : LayoutGroup
    {
    }

    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour
    {
        private bool m_IgnoreLayout;

        public virtual bool ignoreLayout
        {
            get { return m_IgnoreLayout; }
            set { m_IgnoreLayout = value; }
        }
    }

    public static class LayoutRebuilder
    {
        /// <summary>Lays the rect out at once; without a layout engine the rects keep the sizes set on them.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}
