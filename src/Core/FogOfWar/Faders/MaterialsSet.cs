/*
 * Base material set. It keeps the materials returned by CloneMaterials, and hidden indexes get a
 * transparent shader with a fully clear colour. Setting HueShift applies the colour shift to every
 * material. Subclasses override InitMaterials, which the constructor calls, to swap further
 * shaders.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Core.FogOfWar.Faders
{
    public partial class MaterialsSet
    {
        public Material[] Materials { get; protected set; }

        public virtual Vector3 HueShift
        {
            get => hueShift;
            set
            {
                hueShift = value;

                // The new value is stored even when there are no materials, so the getter still
                // returns what was last set.
                if (Materials == null || Materials.Length == 0)
                    return;

                foreach (var mat in Materials)
                {
                    ColorShift.ChangeMaterial(mat, hueShift.x, hueShift.y, hueShift.z);
                }
            }
        }

        /// <summary>
        /// Shader names that subclasses may replace with their own transparent or effect variants.
        /// </summary>
        protected readonly List<string> AvailableToChangeShaderNames = new List<string>
        {
            "Mobile/Diffuse",
            "Mobile/Particles/Alpha Blended",
            "Mobile/Mesh/Blend+Lighting",
            "Mobile/Unlit (Supports Lightmap)"
        };

        /// <summary>
        /// The virtual InitMaterials runs here, before any derived constructor body, so overrides
        /// must rely only on field initializers.
        /// </summary>
        public MaterialsSet(Material[] basicMaterials, int[] hidedIndexes)
        {
            InitMaterials(basicMaterials, hidedIndexes);
        }

        protected virtual void InitMaterials(Material[] basicMaterials, int[] hidedIndexes)
        {
            Materials = basicMaterials.CloneMaterials();

            HideIndexes(Materials, hidedIndexes);
        }

        protected bool IsChangeToTransparent(string shaderName)
        {
            return AvailableToChangeShaderNames.Any(name => name == shaderName);
        }

        protected void HideIndexes(Material[] basicMaterials, int[] hidedIndexes)
        {
            if (hidedIndexes == null || hidedIndexes.Length == 0)
                return;

            var transparentShader = Shader.Find("Custom/TransparentColored");

            foreach (int i in hidedIndexes)
            {
                // Indexes beyond the array are skipped, so a hidden-index list longer than the
                // material array does no harm.
                if (i >= basicMaterials.Length)
                    continue;

                basicMaterials[i].shader = transparentShader;
                basicMaterials[i].color = new Color(0, 0, 0, 0);
            }
        }
    }
}
