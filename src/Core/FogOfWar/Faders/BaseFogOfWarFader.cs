/*
 * Keeps one fader's visual state (fade, hide, semi-transparency, friendly flag, hue shift) and two
 * lists of timed effects, and mirrors state changes onto registered dependent elements so a tree
 * of faders moves together. The setters store the value, usually call the OnInerChange hook, and
 * forward to each dependent; adding effects works the same way. Removing an effect only stamps its
 * EndTime, and the entry leaves its list on the next Update, which prunes ended entries, reselects
 * the current shader effect and re-blends the fill colour. Subclasses receive the chosen effect
 * and colour through OnChangeCurrentEffect and OnChangeCurrentFillColor and manage the actual
 * renderers.
 */
using System.Collections.Generic;
using Core.Visual.Particles;
using UnityEngine;
using UnityHelpers;

namespace Core.FogOfWar.Faders
{
	public abstract partial class BaseFogOfWarFader : IFaderElement
	{
		/// <summary>
		/// Shader effects in the order they were added; the last entry is the current effect.
		/// </summary>
		private readonly List<EffectOptionConfig.ShaderEffectInstance> effectOptions = new List<EffectOptionConfig.ShaderEffectInstance>();
		/// <summary>
		/// Fill colour effects, blended in list order by UpdateCurrentColor.
		/// </summary>
		private readonly List<FillColorEffectInstance> fillColorEffects = new List<FillColorEffectInstance>();

		/// <summary>
		/// Elements that the setters and most operations forward to. AddFaderElement does not check
		/// for duplicates, so an element added twice is driven twice.
		/// </summary>
		protected readonly List<IFaderElement> dependentFaderElements = new List<IFaderElement>();

		protected EffectOptionConfig.ShaderEffectInstance CurrentEffect { get; private set; }
		protected Color CurrentFillColor { get; private set; } = Color.clear;

		public abstract void ClearRenders();

		public abstract void AddRenderers(IEnumerable<Renderer> renderers);

		public abstract void AddRenderers(Transform transform);

		protected abstract void OnChangeCurrentEffect(EffectOptionConfig.ShaderEffectInstance effectOption);

		protected abstract void OnChangeCurrentFillColor(Color fillColor);

		private bool isFade;

		public bool Fade
		{
			get { return isFade; }
			set
			{
				// Fade and Hide do not skip unchanged values, so every assignment reruns
				// OnInerChange and forwards to dependents.
				isFade = value;
				OnInerChange();

				if (dependentFaderElements.Count > 0)
				{
					foreach (var el in dependentFaderElements)
					{
						el.Fade = value;
					}
				}
			}
		}

		private bool isHide;

		public bool Hide
		{
			get { return isHide; }
			set
			{
				isHide = value;
				OnInerChange();

				if (dependentFaderElements.Count > 0)
				{
					foreach (var el in dependentFaderElements)
					{
						el.Hide = value;
					}
				}
			}
		}
		
		private bool semiTransparent;
		public bool SemiTransparent
		{
			get { return semiTransparent; }
			set
			{
				// Unlike Fade and Hide, an unchanged value returns before the hook and the
				// forwarding run.
				if (semiTransparent == value)
				{
					return;
				}

				semiTransparent = value;
				OnInerChange();

				if (dependentFaderElements.Count > 0)
				{
					foreach (var el in dependentFaderElements)
					{
						el.SemiTransparent = value;
					}
				}
			}
		}

		private bool isFriendlyUnit;

		public bool IsFriendlyUnit
		{
			get { return isFriendlyUnit; }
			set
			{
				// Only stored and forwarded; OnInerChange is not called for this flag.
				isFriendlyUnit = value;

				if (dependentFaderElements.Count > 0)
				{
					foreach (var el in dependentFaderElements)
					{
						el.IsFriendlyUnit = value;
					}
				}
			}
		}
		
		public virtual Vector3 HueShift
		{
			get { return hueShift; }
			set
			{
				hueShift = value;

				if (dependentFaderElements.Count > 0)
				{
					foreach (var el in dependentFaderElements)
					{
						el.HueShift = value;
					}
				}
			}
		}

		public void UpdateFadeState(bool isFriendly, bool isFade)
		{
			IsFriendlyUnit = isFriendly;
			Fade = isFade;

			if (dependentFaderElements.Count > 0)
			{
				foreach (var el in dependentFaderElements)
				{
					el.IsFriendlyUnit = isFriendly;
					el.Fade = isFade;
				}
			}
		}

		public void AddFaderElement(IFaderElement element)
		{
			dependentFaderElements.Add(element);
			// Brings the new element up to this fader's current state at once through CoppyTo.
			CoppyTo(element);
		}

		public void RemoveFaderElement(IFaderElement element)
		{
			dependentFaderElements.Remove(element);
		}

		public virtual void Update(bool instant = false)
		{
			// Pruning comes first so that ended fill effects are left out of the blend below. The
			// colour is re-blended on every call, not only when the list changes.
			RemoveEndedEffects();
			UpdateCurrentColor();

			if (dependentFaderElements.Count > 0)
			{
				foreach (var el in dependentFaderElements)
				{
					el.Update(instant);
				}
			}
		}
		
		public virtual void Reset()
		{
			SemiTransparent = false;
			IsFriendlyUnit = false;
			Fade = false;
			Hide = false;

			StopAllEffects();

			if (dependentFaderElements.Count > 0)
			{
				foreach (var el in dependentFaderElements)
				{
					el.Reset();
				}
			}
		}

		public void AddColorShiftedEffect(EffectOptionConfig.ShaderEffectInstance effectOption)
		{
			// A repeated instance keeps its original position, so adding it again does not make it
			// the current effect.
			if (!effectOptions.Contains(effectOption))
			{
				effectOptions.Add(effectOption);
			}

			UpdateCurrentEffect();
			OnInerChange();

			if (dependentFaderElements.Count > 0)
			{
				foreach (var el in dependentFaderElements)
				{
					el.AddColorShiftedEffect(effectOption);
				}
			}
		}

		public void RemoveColorShiftedEffect(EffectOptionConfig.ShaderEffectInstance effectOption)
		{
			// Only marks the effect as ended; it stays active until the next Update prunes it in
			// RemoveEndedEffects. Dependents are not called here.
			effectOption.EndTime = Time.time;
		}
		
		public void AddFillColor(FillColorEffectInstance colorEffect)
		{
			if (!fillColorEffects.Contains(colorEffect))
			{
				fillColorEffects.Add(colorEffect);
			}

			UpdateCurrentColor();
			OnInerChange();

			if (dependentFaderElements.Count > 0)
			{
				foreach (var el in dependentFaderElements)
				{
					el.AddFillColor(colorEffect);
				}
			}
		}

		public void RemoveFillColor(FillColorEffectInstance colorEffect)
		{
			colorEffect.EndTime = Time.time;
		}

		public void StopAllEffects()
		{
			effectOptions.Clear();
			fillColorEffects.Clear();
			// Only the effect is reselected here. CurrentFillColor keeps its last blended value
			// until the next Update recomputes it from the now empty list.
			UpdateCurrentEffect();
			OnInerChange();

			if (dependentFaderElements.Count > 0)
			{
				foreach (var el in dependentFaderElements)
				{
					el.StopAllEffects();
				}
			}
		}

		public virtual void CoppyTo(IFaderElement element)
		{
			element.Fade = Fade;
			element.Hide = Hide;
			element.IsFriendlyUnit = IsFriendlyUnit;
			element.SemiTransparent = SemiTransparent;
			element.IsFriendlyUnit = IsFriendlyUnit;
			element.HueShift = HueShift;

			// The target's own effects are dropped first so it ends up with exactly this fader's
			// lists, re-added in the same order so the last-added effect stays last.
			element.StopAllEffects();

			foreach (var effect in effectOptions)
			{
				element.AddColorShiftedEffect(effect);
			}

			foreach (var colorEffect in fillColorEffects)
			{
				element.AddFillColor(colorEffect);
			}
			
			// Passes true so the copied state is applied as an instant update.
			element.Update(true);
		}

		protected void RemoveEndedEffects()
		{
			var needToUpdateCurrentColor = false;
			// The current effect is reselected only when the shader list lost an entry; a loss in
			// either list triggers OnInerChange.
			if (effectOptions.RemoveEnded())
			{
				needToUpdateCurrentColor = true;
				UpdateCurrentEffect();
			}

			if (fillColorEffects.RemoveEnded())
			{
				needToUpdateCurrentColor = true;
			}

			if (needToUpdateCurrentColor)
			{
				OnInerChange();
			}
		}

		protected void UpdateCurrentEffect()
		{
			// Null when the list is empty, otherwise the most recently added effect that is still
			// in the list.
			CurrentEffect = effectOptions.Count == 0 ? null : effectOptions[effectOptions.Count - 1];
			OnChangeCurrentEffect(CurrentEffect);
		}

		protected void UpdateCurrentColor()
		{
			if (fillColorEffects.Count == 0)
			{
				CurrentFillColor = Color.clear;
			}
			else
			{
				// Each later effect is mixed in with a weight of its alpha over the summed alphas.
				// Alpha then follows its AlphaBlend: UseMax takes the larger value, Increase adds
				// and clamps to 1, and any other value keeps the accumulated alpha. Example:
				// accumulated (1,0,0, a 0.5) and next (0,0,1, a 0.5) with Increase give weight
				// 0.5, RGB (0.5,0,0.5) and alpha 1.
				var color = fillColorEffects[0].ColorWithFade;

				for (var i = 1; i < fillColorEffects.Count; i++)
				{
					var fillColorEffect = fillColorEffects[i];
					var fillColor = fillColorEffect.ColorWithFade;

					var alpha = color.a;
					switch (fillColorEffect.Config.AlphaBlend)
					{
						case FillColorEffectConfig.AlphaBlendType.UseMax:
							alpha = Mathf.Max(fillColor.a, color.a);
							break;
						case FillColorEffectConfig.AlphaBlendType.Increase:
							alpha = Mathf.Clamp01(fillColor.a + color.a);
							break;
					}

					var alphaSum = (fillColor.a + color.a);
					// When both alphas are near zero the weight is 1, so the newer RGB replaces
					// the old one instead of dividing by almost nothing.
					var corfLerp = (alphaSum > 0.01f ? fillColor.a / alphaSum : 1);

					color = color * (1 - corfLerp) + fillColor * corfLerp;
					color.a = alpha;
				}

				CurrentFillColor = color;
			}

			OnChangeCurrentFillColor(CurrentFillColor);
		}

		/// <summary>
		/// Hook for subclasses, called after visual state or an effect list changes; empty by
		/// default.
		/// </summary>
		protected virtual void OnInerChange()
		{
		}
	}
}
