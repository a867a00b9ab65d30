// Stand-in for Unity's UI (UnityEngine.UI): Graphic and MaskableGraphic, the UI components that hold a colour and a material; nothing is drawn.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        private static Material defaultGraphicMaterial;

        private Material m_Material;
        private Color m_Color = Color.white;
        private bool m_RaycastTarget = true;
        [NonSerialized] private CanvasRenderer m_CanvasRenderer;

        /// <summary>The material that a graphic without one of its own uses, shared by all of them as the engine's default UI material is.</summary>
        public static Material defaultMaterial
        {
            get { return defaultGraphicMaterial ?? (defaultGraphicMaterial = new Material { name = "Default UI Material" }); }
        }

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set
            {
                if (m_Material != value)
                {
                    m_Material = value;
                    SetMaterialDirty();
                }
            }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (m_CanvasRenderer == null)
                {
                    m_CanvasRenderer = GetComponent<CanvasRenderer>() ?? (CanvasRenderer)gameObject.AddComponent(typeof(CanvasRenderer));
                }

                return m_CanvasRenderer;
            }
        }

        public virtual void SetMaterialDirty()
        {
        }

        public virtual void SetVerticesDirty()
        {
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }

        /// <summary>
        /// Tints the graphic through its CanvasRenderer, as the engine's fade does; the fade is not
        /// animated here, the renderer takes the target colour at once. Without useAlpha the
        /// renderer keeps its alpha.
        /// </summary>
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            Color current = canvasRenderer.GetColor();
            canvasRenderer.SetColor(useAlpha ? targetColor : new Color(targetColor.r, targetColor.g, targetColor.b, current.a));
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
