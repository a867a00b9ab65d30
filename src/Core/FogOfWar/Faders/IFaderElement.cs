using System.Collections.Generic;
using Core.Visual.Particles;
using UnityEngine;

namespace Core.FogOfWar.Faders
{
	/// <summary>
	/// A fader of some renderers; faders nest, and a parent passes its state on to its dependent
	/// elements (see BaseFogOfWarFader).
	/// </summary>
	public interface IFaderElement
	{
		bool Fade { get; set; }
		bool Hide { get; set; }
		bool SemiTransparent { get; set; }
		bool IsFriendlyUnit { get; set; }
		Vector3 HueShift { get; set; }

		void ClearRenders();
		void AddRenderers(IEnumerable<Renderer> renderers);
		void AddRenderers(Transform transform);

		void UpdateFadeState(bool isFriendly, bool isFade);
		void AddFaderElement(IFaderElement element);
		void RemoveFaderElement(IFaderElement element);
		void Update(bool instant = false);
		void Reset();

		void AddColorShiftedEffect(EffectOptionConfig.ShaderEffectInstance effectOption);
		void RemoveColorShiftedEffect(EffectOptionConfig.ShaderEffectInstance effectOption);
		void AddFillColor(FillColorEffectInstance colorEffect);
		void RemoveFillColor(FillColorEffectInstance colorEffect);
		void StopAllEffects();
		void CoppyTo(IFaderElement element);
	}
}
