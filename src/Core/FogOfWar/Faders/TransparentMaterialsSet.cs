/*
 * Material set for plain transparency fading. Eligible shaders are swapped for a transparent
 * coloured shader, and the HSB colorpicker is swapped for its transparent twin. Swapped materials
 * are sorted by whether they have a colour or a transparency property. Setting Alpha writes the
 * value into the colour alpha channel or the _Transparent float of those materials, and materials
 * that were not swapped keep their opacity.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Core.FogOfWar.Faders
{
    public class TransparentMaterialsSet : MaterialsSet
    {
        /// <summary>
        /// Filled from InitMaterials during base construction; field initializers have already run
        /// by then, so the lists are not null.
        /// </summary>
        private List<Material> MaterialsWithColorAlpha = new List<Material>();
        private List<Material> MaterialsWithTransparentAlpha = new List<Material>();

        public float Alpha
        {
            get { return alpha; }

            set
            {
                alpha = value;
                // Only the alpha channel changes. For example, 0.5 turns (r, g, b, a) into (r, g,
                // b, 0.5) and keeps the colour itself.
                foreach (var mat in MaterialsWithColorAlpha)
                {
                    var col = mat.color;
                    col.a = alpha;
                    mat.color = col;
                }

                foreach (var mat in MaterialsWithTransparentAlpha)
                    mat.SetFloat("_Transparent", alpha);
            }
        }

        private float alpha;

        public TransparentMaterialsSet(Material[] basicMaterials, int[] hidedIndexes)
            : base(basicMaterials, hidedIndexes)
        {
        }

        protected override void InitMaterials(Material[] basicMaterials, int[] hidedIndexes)
        {
            base.InitMaterials(basicMaterials, hidedIndexes);

            var replacementMatShader = Shader.Find(("Custom/TransparentColored"));
            var replacementHSBMatShader = Shader.Find("Custom/HSB_HSV_Colorpicker_Transparent");

            for (int i = 0; i < Materials.Length; i++)
            {
                // Hidden slots already carry the base class's transparent shader and clear colour,
                // and they stay out of both lists.
                if (hidedIndexes != null && hidedIndexes.Contains(i))
                    continue;

                var changeMat = Materials[i];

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
                    changeMat.shader = replacementMatShader;
                    SplitMaterial(changeMat);
                }
            }
        }

        /// <summary>
        /// A material that has both properties goes into both lists and gets both writes on each
        /// Alpha change.
        /// </summary>
        private void SplitMaterial(Material mat)
        {
            if (mat.HasProperty("_Color"))
                MaterialsWithColorAlpha.Add(mat);
            if (mat.HasProperty("_Transparent"))
                MaterialsWithTransparentAlpha.Add(mat);
        }
    }
}
