/*
 * Material set for effect fading. After the base set prepares its materials, the eligible ones get
 * effect shaders and are sorted into lists by the shader properties they expose. The Alpha,
 * ColorizeFade and FillColor setters each write only to their own list. SwitchCacheToColorized
 * stores an effect option and pushes its colour, texture, flow speeds and mask transparency to the
 * colorize list. Materials whose shaders were not replaced are in no list, so none of these
 * setters affects them.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Visual.Particles;
using UnityEngine;

namespace Core.FogOfWar.Faders
{
    public class ColorizedEffectMaterialsSet : MaterialsSet
    {
        private float alpha;
        private float colorizeFade;
        private EffectOptionConfig.ShaderEffectInstance EffectOption;
        private Color fillColor = Color.clear;

        /// <summary>
        /// Field initializers run before the base constructor calls the overridden InitMaterials,
        /// so these lists already exist when SplitMaterial fills them.
        /// </summary>
        private List<Material> MaterialsWithTransparentAlpha = new List<Material>();
        private List<Material> MaterialsWithColorize = new List<Material>();
        private List<Material> MaterialWithFillColor = new List<Material>();

        public float Alpha
        {
            get { return alpha; }

            set
            {
                alpha = value;
                foreach (var mat in MaterialsWithTransparentAlpha)
                    mat.SetFloat("_Transparent", alpha);
            }
        }

        public float ColorizeFade
        {
            get { return colorizeFade; }

            set
            {
                colorizeFade = value;
                foreach (var mat in MaterialsWithColorize)
                    mat.SetFloat("_EffectAlpha", colorizeFade);
            }
        }

        public Color FillColor
        {
            get { return fillColor; }

            set
            {
                fillColor = value;
                foreach (var mat in MaterialWithFillColor)
                    mat.SetColor("_FillColor", fillColor);
            }
        }

        public ColorizedEffectMaterialsSet(Material[] basicMaterials, int[] hidedIndexes) :
            base(basicMaterials, hidedIndexes)
        {

        }

        public void SwitchCacheToColorized(EffectOptionConfig.ShaderEffectInstance effectOption)
        {
            EffectOption = effectOption;
            UpdateOptions();
        }

        protected override void InitMaterials(Material[] basicMaterials, int[] hidedIndexes)
        {
            base.InitMaterials(basicMaterials, hidedIndexes);

            var replacementMatShader = Shader.Find(("Custom/VertexFlowingColoredEffect"));
            var replacementMatAlphaShader = Shader.Find(("Custom/VertexFlowingColoredEffectAlpha"));
            var replacementHSBMatShader = Shader.Find("Custom/HSB_HSV_Colorpicker_Transparent");

            for (int i = 0; i < Materials.Length; i++)
            {
                // Hidden slots were already given a transparent shader by the base class and are
                // left out of every list.
                if (hidedIndexes != null && hidedIndexes.Contains(i))
                    continue;

                var changeMat = Materials[i];

                // Shaders in the base eligible list get an effect shader, with the alpha-blended
                // particle shader mapped to the alpha variant. Only the HSB colorpicker shader
                // outside that list is swapped, to its transparent twin.
                if (!IsChangeToTransparent(changeMat.shader.name))
                {
                    if (changeMat.shader.name.Equals("Custom/HSB_HSV_Colorpicker"))
                    {
                        changeMat.shader = replacementHSBMatShader;
                        SplitMaterial(changeMat);
                    }
                }
                else
                {
                    changeMat.shader = changeMat.shader.name.Equals("Mobile/Particles/Alpha Blended")
                        ? replacementMatAlphaShader
                        : replacementMatShader;

                    SplitMaterial(changeMat);
                }
            }

            // EffectOption is still null during construction, so this call only pushes the current
            // ColorizeFade to the newly sorted materials.
            UpdateOptions();
        }

        /// <summary>
        /// One material can go into several lists if its shader exposes several of these
        /// properties.
        /// </summary>
        private void SplitMaterial(Material mat)
        {
            if (mat.HasProperty("_Transparent"))
                MaterialsWithTransparentAlpha.Add(mat);

            if (mat.HasProperty("_FlowSpeed"))
                MaterialsWithColorize.Add(mat);

            if (mat.HasProperty("_FillColor"))
                MaterialWithFillColor.Add(mat);
        }

        private void UpdateOptions()
        {
            if (EffectOption != null)
            {
                foreach (var mat in MaterialsWithColorize)
                {
                    mat.SetColor("_EffectColor", EffectOption.Config.EffectColor);
                    mat.SetTexture("_EffectTex", EffectOption.Config.EffectMap);
                    // The x and y parts of the effect speed drive the horizontal and vertical flow
                    // speed properties separately.
                    mat.SetFloat("_FlowSpeed", EffectOption.Config.EffectSpeed.x);
                    mat.SetFloat("_FlowSpeedY", EffectOption.Config.EffectSpeed.y);
                    mat.SetFloat("_MaskTransparent", EffectOption.Config.MaskTransparent);
                }
            }

            // Assigning the property to itself reruns its setter, so the stored fade is written to
            // every colorize material, including any just added.
            ColorizeFade = ColorizeFade;
        }
    }
}
