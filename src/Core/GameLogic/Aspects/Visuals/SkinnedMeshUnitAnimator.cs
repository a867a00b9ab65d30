/*
 * Maps a gun's rank to a quality texture and applies it to the gun's renderers. Ranks 0–1 choose
 * Rusted, 2 chooses Metal and 3–4 choose Golden; any other rank leaves textures as they are.
 * GunQualityElement pairs each quality with its texture for the lookup.
 */
using System;
using System.Linq;
using Core.GameLogic.Aspects.Configs.Visual;
using Core.GameLogic.GameObjects;
using Core.Visual;
using Core.Visual.Animations;
using UnityEngine;
using UnityEngine.Networking;
using Object = UnityEngine.Object;

namespace Core.GameLogic.Aspects.Visuals
{
    [Serializable]    
    public class GunQualityVisual
    {
        public Renderer[] ElementRenderers;
        public GunQualityElement[] Qualities;
        
        public void SetMaterials(int rank)
        {
            if(ElementRenderers == null)
            {
                return;
            }

            switch (rank)
            {
                case 1:
                case 0:
                {
                    SetTexturesToRenderers(GunQualityEnum.Rusted);
                
                    break;
                }
                case 2:
                {
                    SetTexturesToRenderers(GunQualityEnum.Metal);

                    break;
                }
                case 3:
                case 4:
                {
                    SetTexturesToRenderers(GunQualityEnum.Golden);

                    break;
                }
            }
        }

        private void SetTexturesToRenderers(GunQualityEnum qualityElement)
        {
            // Takes the first element with the requested quality; if none matches, nothing
            // changes. Otherwise its texture becomes the main texture of every material on every
            // renderer. For example, rank 2 finds the Metal entry and assigns that texture
            // throughout.
            var element = Qualities.FirstOrDefault(e => e.Quality == qualityElement);
        
            if (element != null)
            {
                foreach (var renderer in ElementRenderers)
                {
                    foreach (var material in renderer.materials)
                    {
                        material.mainTexture = element.ElementTexture;
                    }
                }
            }
        }
    }

    [Serializable]
    public class GunQualityElement
    {
        public Texture ElementTexture;
        public GunQualityEnum Quality;
    }
}
