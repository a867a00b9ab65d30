// Stand-in for Unity's UI (UnityEngine.UI): Selectable, the base of the controls, with its interactable state and the colour tint it puts on its target graphic.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Keeps the interactable flag and tints the target graphic at once with the normal or disabled
    /// colour; Unity's highlighted, pressed and selected colours, colour multiplier and fade
    /// duration are absent.
    /// </summary>
    [Serializable]
    public struct ColorBlock
    {
        private Color m_NormalColor;
        private Color m_DisabledColor;

        public Color normalColor
        {
            get { return m_NormalColor; }
            set { m_NormalColor = value; }
        }

        public Color disabledColor
        {
            get { return m_DisabledColor; }
            set { m_DisabledColor = value; }
        }

        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    m_NormalColor = new Color(1f, 1f, 1f, 1f),
                    m_DisabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
                };
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour
    {
        private bool m_Interactable = true;
        private ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        private Graphic m_TargetGraphic;

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable != value)
                {
                    m_Interactable = value;
                    ApplyTint();
                }
            }
        }

        public ColorBlock colors
        {
            get { return m_Colors; }
            set
            {
                m_Colors = value;
                ApplyTint();
            }
        }

        public Graphic targetGraphic
        {
            get { return m_TargetGraphic; }
            set
            {
                m_TargetGraphic = value;
                ApplyTint();
            }
        }

        public Image image
        {
            get { return m_TargetGraphic as Image; }
            set { targetGraphic = value; }
        }

        /// <summary>Interactable, and no enabled CanvasGroup on this object or above it turns interaction off.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
            {
                return false;
            }

            // Unlike Unity, the climb does not stop at a group with ignoreParentGroups set, so
            // every enabled group up to the root counts.
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            ApplyTint();
        }

        /// <summary>Tints the target graphic with the colour of the current state (normal or disabled).</summary>
        internal void ApplyTint()
        {
            if (m_TargetGraphic != null)
            {
                m_TargetGraphic.CrossFadeColor(IsInteractable() ? m_Colors.normalColor : m_Colors.disabledColor, 0f, true, true);
            }
        }
    }
}
