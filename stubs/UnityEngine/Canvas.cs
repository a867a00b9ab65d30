// Stand-in for the Unity engine's UI module (UnityEngine.Canvas, CanvasGroup): the root of a UI and the group settings its children share; nothing is drawn.
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        /// <summary>The canvas in pixels: its rect from the origin (a canvas here has a scale factor of one).</summary>
        public Rect pixelRect
        {
            get
            {
                Rect rect = ((RectTransform)transform).rect;
                return new Rect(0f, 0f, rect.width, rect.height);
            }
        }

        /// <summary>Brings every canvas up to date; here nothing is pending, as no layout or mesh is built.</summary>
        public static void ForceUpdateCanvases()
        {
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        private float m_Alpha = 1f;
        private bool m_Interactable = true;
        private bool m_BlocksRaycasts = true;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = value; }
        }

        public bool blocksRaycasts
        {
            get { return m_BlocksRaycasts; }
            set { m_BlocksRaycasts = value; }
        }

        /// <summary>Whether the controls under the group take input; a change re-tints them.</summary>
        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable != value)
                {
                    m_Interactable = value;
                    foreach (UI.Selectable selectable in GetComponentsInChildren<UI.Selectable>(true))
                    {
                        selectable.ApplyTint();
                    }
                }
            }
        }
    }
}
