/*
 * Drives a button's look from a GraphicState. Each state change cross-fades every dependent
 * graphic to the colour configured for that state and sets a grayscale shader flag on the
 * grayscale graphics. Graphics are registered step by step through the Add methods. Grayscale
 * graphics each get their own copy of the grayscale material, so InitGrayscaleMaterial must be
 * called before any AddGrayscaleGraphic(s) call. The grayscale flag is cached, so repeating a
 * state skips the shader writes.
 */
using System.Linq;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Buttons
{
    public class UIButtonVisualStateCtrl : MonoBehaviour, IUIButtonVisualStateCtrl
    {
        [SerializeField] private ColorsConfiguration[] colorsConfigurations = new ColorsConfiguration[0];
        [SerializeField] private float fadeDuration = 0.1f;

        private Graphic[] m_graphics = new Graphic[0];
        private Graphic[] m_grayscale_graphics = new Graphic[0];
        private Material grayscaleMaterial;

        /// <summary>
        /// Null until the first state is set, so the first assignment always reaches the materials.
        /// </summary>
        private bool? savedGrayscaleState;

        private bool GrayscaleState
        {
            set
            {
                if (savedGrayscaleState.HasValue && savedGrayscaleState.Value == value)
                    return;

                SetGrayscaleState(value);
                savedGrayscaleState = value;
            }
        }

        public void InitGrayscaleMaterial(Material grayscaleMaterial)
        {
            this.grayscaleMaterial = grayscaleMaterial;
        }

        public void AddDependentGraphics(Graphic[] newGraphics)
        {
            m_graphics = m_graphics.AddGraphics(newGraphics);
        }

        public void AddDependentGraphic(Graphic newGraphic)
        {
            m_graphics = m_graphics.AddGraphics(newGraphic);
        }

        public void AddGrayscaleGraphics(UnityEngine.UI.Graphic[] newGraphics)
        {
            // A graphic added here only receives an _IsGrayscale value on the next change of
            // grayscale state, because the setter skips repeats.
            SetGrayscaleMaterials(newGraphics);

            m_grayscale_graphics = m_grayscale_graphics.AddGraphics(newGraphics);
        }

        public void AddGrayscaleGraphic(Graphic newGraphic)
        {
            SetGrayscaleMaterial(newGraphic);
            m_grayscale_graphics = m_grayscale_graphics.AddGraphics(newGraphic);
        }

        public void SetGraphicState(GraphicState state, bool instant)
        {
            // Any state other than Grayscaled turns grayscale off. The flag is applied even when
            // no colour configuration matches below.
            GrayscaleState = state == GraphicState.Grayscaled;

            // The first configuration with a matching state wins, and later duplicates in the
            // array are ignored.
            var configuration = colorsConfigurations.FirstOrDefault(conf => conf.GraphicState == state);

            if (configuration == null)
            {
                Debug.LogError($"Target configuration == null for state {state}");
                return;
            }

            ColorTween(configuration, instant);
        }

        public void SetRaycastValue(bool value)
        {
            foreach (var graphic in m_graphics)
                graphic.raycastTarget = value;
        }

        private void ColorTween(ColorsConfiguration configuration, bool instant = false)
        {
            if (m_graphics == null)
                return;

            foreach (var graphic in m_graphics)
                graphic.CrossFadeColor(configuration.Color, instant ? 0 : fadeDuration, true, true);
        }

        private void SetGrayscaleState(bool grayscale)
        {
            foreach (var graphic in m_grayscale_graphics)
            {
                var gray = grayscale ? 1 : 0;
                
                // Writes to the per-graphic material copy made in SetGrayscaleMaterial, so buttons
                // do not share this flag.
                graphic.material.SetFloat("_IsGrayscale", gray);
            }
        }

        private void SetGrayscaleMaterials(Graphic[] graphics)
        {
            if (graphics == null)
                return;

            if (graphics.Length == 0)
                return;

            foreach (var graphic in graphics)
                SetGrayscaleMaterial(graphic);
        }

        private void SetGrayscaleMaterial(Graphic graphic)
        {
            if (graphic == null) return;

            // Instantiate copies the shared grayscale material so each graphic owns its own
            // instance.
            var instanceMaterial = Instantiate(grayscaleMaterial);
            graphic.material = instanceMaterial;
        }
    }
}
