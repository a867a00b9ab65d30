/*
 * Asset for ColorizeAspect that keeps its hit fill-color effect in a private serialized field and
 * exposes it only through the read-only HitEffect property.
 */
using Core.Visual.Particles;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
  [CreateAssetMenu(fileName = "ColorizeAspect",
    menuName = "Configs/AspectConfigs/VisualAspectConfigs/ColorizeAspect")]
  [System.Serializable]
  public class ColorizeAspectConfig : AspectConfigBase<IColorizeAspect, ColorizeAspect>
  {
    [SerializeField]
    [UsedImplicitly]
    private FillColorEffectConfig hitEffect;

    public FillColorEffectConfig HitEffect => hitEffect;
  }
}
